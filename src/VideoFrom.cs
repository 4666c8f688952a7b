/// <summary>
/// The button that started a reward video; its name comes back with the video's completion.
/// </summary>
public enum VideoFrom
{
    FREE_COIN,
    WinPromote,
    Shop,
    IntervalDouble,
    ModeFreeTrail,
    Mission
}
