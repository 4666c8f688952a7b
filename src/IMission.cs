public interface IMission
{
    bool isComplete();

    void onClaim();

    /// <summary>
    /// Reloads the progress from the saved prefs.
    /// </summary>
    void refresh();
}
