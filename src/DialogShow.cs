/// <summary>
/// Tells ShowDialog whether the top dialog closes first; REPLACE_CURRENT is the default.
/// </summary>
public enum DialogShow
{
    REPLACE_CURRENT,
    OVER_CURRENT
}
