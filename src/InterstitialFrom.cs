/// <summary>
/// Labels the two occasions for an interstitial, levelFinish and wakeup.
/// </summary>
public enum InterstitialFrom
{
    levelFinish,
    wakeup
}
