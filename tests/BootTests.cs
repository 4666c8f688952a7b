/*
 * Checks start-up across two runs of one host: a first start goes straight into Classic 1-1 with
 * the guide and wins it in two swipes, and a later start opens Home with the coins that win left.
 */
using Xunit;

public class BootTests
{
    [Fact]
    public void FirstStartPlaysTheFirstClassicLevelAndALaterStartGoesHome()
    {
        using HostRun host = new HostRun();
        string first = host.Run("wait 6", "screen", "swipe down", "swipe left", "wait 3", "screen");
        Assert.Contains("[scene] MainNormal", first);
        Assert.Contains("MainNormal/title: Classic 1 - 1", first);
        Assert.Contains("MainNormal/steps: 0", first);
        Assert.Contains("userGuide(Clone)", first);
        Assert.Contains("dialogs: DialogWin", first);
        Assert.Contains("MainNormal/steps: 2", first);
        Assert.Contains("win(Clone)/star2 [star]", first);

        // Because this start runs on the same HostRun, it sees the first run's saved progress, so
        // it lands on Home with 128 coins.
        string second = host.Run("wait 6", "screen");
        Assert.Contains("[scene] Home", second);
        Assert.DoesNotContain("[scene] MainNormal", second);
        Assert.Contains("coinTxt: 128", second);
    }
}
