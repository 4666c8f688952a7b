/// <summary>
/// One dialog prefab per type, loaded by DialogController from Resources "dialogs/" plus the name.
/// </summary>
public enum DialogType
{
    win,
    shop,
    guideModeBox,
    guideModeMirror,
    guideModeGalaxy,
    guideHole,
    BoxUnlockDesc,
    ModeUnlock,
    ModeUnlock2,
    Mission,
    IntervalReward,
    BOXUnlocked,
    HaveFun,
    RateUs,
    Pause,
    Setup
}
