/// <summary>
/// Notification toggle: Start shows the saved setting, and each toggle saves the new state and
/// passes it to LocalNotificationManager.
/// </summary>
public class ButtonToggleNotification : ButtonToggle
{
    public override void Start()
    {
        base.Start();
        IsOn = PrefManager.isNotificationEnable();
    }

    public override void onToggle()
    {
        PrefManager.setNotificationEnable(IsOn);
        LocalNotificationManager.Instance.UpdateNoficication(IsOn);
    }
}
