/// <summary>
/// Missions in MissionCenter's order, which DialogMission's cards follow.
/// </summary>
public enum MissionType
{
    LevelComplete,
    GameTime,
    Hint,
    Video,
    LevelCompleteTotal,
    ClassicModeClear,
    BoxModeClear,
    MirrorModeClear,
    GalaxyModeClear
}
