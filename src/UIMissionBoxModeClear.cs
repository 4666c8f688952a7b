/*
 * Panel for the Sokoban mode-clear mission, supplying that mission to the shared mode-clear view.
 */
using UnityEngine;

public class UIMissionBoxModeClear : UIMissionClassicModeClear
{
    public UIMissionBoxModeClear()
    {
    }

    protected override MissionClassicModeClear getMission()
    {
        return (MissionBoxModeClear)MissionCenter.Instance.getMission(MissionType.BoxModeClear);
    }
}
