// Stand-in for the UnityTimer asset's Timer: Timer.Register(seconds, onComplete) calls onComplete once
// after that many seconds of the frame clock, unless Cancel()ed; a hidden MonoBehaviour kept across
// scenes runs the timers.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Timer
{
    static readonly List<Timer> timers = new List<Timer>();
    static TimerManager manager;

    readonly Action onComplete;
    readonly float fireTime;
    bool done;

    Timer(float seconds, Action onComplete)
    {
        this.onComplete = onComplete;
        fireTime = Time.time + seconds;
    }

    public static Timer Register(float seconds, Action onComplete)
    {
        if (manager == null)
        {
            GameObject go = new GameObject("[Timer]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            manager = go.AddComponent<TimerManager>();
        }
        Timer timer = new Timer(seconds, onComplete);
        timers.Add(timer);
        return timer;
    }

    public void Cancel()
    {
        done = true;
    }

    class TimerManager : MonoBehaviour
    {
        // Timers registered by this frame's callbacks are checked from the next frame.
        void Update()
        {
            int count = timers.Count;
            for (int i = 0; i < count; i++)
            {
                Timer timer = timers[i];
                if (timer.done || Time.time + 1e-4f < timer.fireTime) continue;
                timer.done = true;
                try { timer.onComplete(); }
                catch (Exception e) { Debug.LogError(e); }
            }
            timers.RemoveAll(t => t.done);
        }
    }
}
