/// <summary>
/// The four game modes in the Home pager's order; configs and prefs name a mode by this text.
/// </summary>
public enum GameMode
{
    CLASSIC,
    SOKOBAN,
    MIRROR,
    GALAXY
}
