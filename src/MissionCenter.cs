/*
 * Holds the single set of missions and tells listeners whether any of them can be claimed. The
 * static constructor builds a persistent GameObject that carries the instance, and init must run
 * once to register the missions and set the flag. Missions call onMissionStatusChanged when their
 * state flips. It recomputes the flag, notifies subscribers only on a change, and always raises
 * onMissionClaimed. onLevelComplete passes a level win to the two level-count missions and to the
 * clear mission for the current mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionCenter : MonoBehaviour
{
    public static MissionCenter Instance;

    /// <summary>
    /// Raised on every onMissionStatusChanged call, even when the flag did not change.
    /// </summary>
    public Action onMissionClaimed;
    private Action<bool> _onStatusChange;
    /// <summary>
    /// Cached "any mission complete" result, updated only in init and onMissionStatusChanged.
    /// </summary>
    private bool hasCompletedMission = false;

    static MissionCenter()
    {
        // Runs once, before the type is first used; DontDestroyOnLoad keeps the object across
        // scene loads.
        GameObject go = new GameObject("MissionCenter");
        DontDestroyOnLoad(go);
        Instance = go.AddComponent<MissionCenter>();
    }

    private Dictionary<MissionType, IMission> missions = new Dictionary<MissionType, IMission>();

    public MissionCenter()
    {

    }

    public void init()
    {

        // Dictionary.Add throws on a repeated key, so a second init call fails here.
        missions.Add(MissionType.LevelComplete, new MissionLevelComplete());
        missions.Add(MissionType.GameTime, new MissionGameTime());
        missions.Add(MissionType.Hint, new MissionHint());
        missions.Add(MissionType.Video, new MissionVideo());
        missions.Add(MissionType.LevelCompleteTotal, new MissionLevelCompleteTotal());
        missions.Add(MissionType.ClassicModeClear, new MissionClassicModeClear());
        missions.Add(MissionType.BoxModeClear, new MissionBoxModeClear());
        missions.Add(MissionType.MirrorModeClear, new MissionMirrorModeClear());
        missions.Add(MissionType.GalaxyModeClear, new MissionGalaxyModeClear());

        foreach (var kv in missions)
        {
            if (kv.Value.isComplete())
            {
                hasCompletedMission = true;
                break;
            }
        }
    }

    /// <summary>
    /// Returns the enumeration index of the first complete mission. It also returns 0 when no
    /// mission is complete, the same value as when the first mission is complete.
    /// </summary>
    public int getFirstCompleteMissionPos()
    {
        int result = 0;
        bool find = false;
        foreach (var kv in missions)
        {
            if (kv.Value.isComplete())
            {
                find = true;
                break;
            }
            result++;
        }
        if (find == false)
        {
            return 0;
        }
        return result;
    }

    public int getMissionCount()
    {
        return missions.Count;
    }

    public bool hasCompletedMissions()
    {
        return hasCompletedMission;
    }

    public void subscribeStatusChange(Action<bool> listener)
    {
        _onStatusChange += listener;
        // The new listener is called at once with the current flag, so it starts in sync without
        // waiting for a change.
        listener(hasCompletedMission);
    }

    public void unsubscribeStatusChange(Action<bool> listener)
    {
        _onStatusChange -= listener;
    }

    public IMission getMission(MissionType type)
    {
        if (missions.ContainsKey(type))
        {
            return missions[type];
        }
        return null;
    }

    /// <summary>
    /// Each mission's isComplete is checked in turn, stopping at the first true.
    /// </summary>
    public void onMissionStatusChanged()
    {
        bool now = false;
        foreach (var kv in missions)
        {
            if (kv.Value.isComplete())
            {
                now = true;
                break;
            }
        }
        if (now != hasCompletedMission)
        {
            hasCompletedMission = now;
            if (_onStatusChange != null)
            {
                _onStatusChange(hasCompletedMission);
            }
        }
        if (onMissionClaimed != null)
        {
            onMissionClaimed();
        }
    }

    public void OnApplicationPause(bool pause)
    {
        // On resume every mission reloads its stored progress, which picks up the counters for a
        // new day.
        if (pause == false)
        {
            refresh();
        }
    }

    public void refresh()
    {
        foreach (var kv in missions)
        {
            kv.Value.refresh();
        }
        onMissionStatusChanged();
    }

    public void onReward(int rewardCoin, CoinAddFrom from)
    {
        CoinManager.Instance.increaseCoin(rewardCoin, from, true);
    }

    public void onLevelComplete()
    {
        ((MissionLevelComplete)Instance.getMission(MissionType.LevelComplete)).onLevelComplete();
        ((MissionLevelCompleteTotal)Instance.getMission(MissionType.LevelCompleteTotal)).onLevelComplete();
        // Only the clear mission for LevelManager.mode counts the win.
        if (LevelManager.mode == GameMode.CLASSIC)
        {
            ((MissionClassicModeClear)Instance.getMission(MissionType.ClassicModeClear)).onModeLevelPassed();
        }
        else if (LevelManager.mode == GameMode.MIRROR)
        {
            ((MissionMirrorModeClear)Instance.getMission(MissionType.MirrorModeClear)).onModeLevelPassed();
        }
        else if (LevelManager.mode == GameMode.SOKOBAN)
        {
            ((MissionBoxModeClear)Instance.getMission(MissionType.BoxModeClear)).onModeLevelPassed();
        }
        else if (LevelManager.mode == GameMode.GALAXY)
        {
            ((MissionGalaxyModeClear)Instance.getMission(MissionType.GalaxyModeClear)).onModeLevelPassed();
        }
    }
}
