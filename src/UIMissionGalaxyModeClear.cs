/*
 * Shows the classic mission row for the galaxy-mode clearing mission; only the mission lookup
 * differs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMissionGalaxyModeClear : UIMissionClassicModeClear
{
    protected override MissionClassicModeClear getMission()
    {
        return (MissionGalaxyModeClear) MissionCenter.Instance.getMission(MissionType.GalaxyModeClear);
    }
}
