/// <summary>
/// Background music toggle: Start shows the saved setting, and each toggle saves the new state and
/// starts or stops the background track to match it.
/// </summary>
public class ButtonToggleBgMusic : ButtonToggle
{
    public override void Start()
    {
        base.Start();
        IsOn = PrefManager.isBgMusiceEnable();
    }

    public override void onToggle()
    {
        PrefManager.setBgMusiceEnable(IsOn);
        if (IsOn)
        {
            SoundManager.Instance.playBg();
        }
        else
        {
            SoundManager.Instance.stopBg();
        }
    }
}
