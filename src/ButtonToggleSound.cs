/// <summary>
/// Sound effects toggle that reads its initial state from PrefManager and saves each change back.
/// </summary>
public class ButtonToggleSound : ButtonToggle
{
    public override void Start()
    {
        base.Start();
        IsOn = PrefManager.isSoundEnable();
    }

    public override void onToggle()
    {
        PrefManager.setSoundEnable(IsOn);
    }
}
