/*
 * Shows the classic mission row for the mirror-mode clearing mission; only the mission lookup
 * differs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMissionMirrorModeClear : UIMissionClassicModeClear
{
    protected override MissionClassicModeClear getMission()
    {
        return (MissionMirrorModeClear) MissionCenter.Instance.getMission(MissionType.MirrorModeClear);
    }
}
