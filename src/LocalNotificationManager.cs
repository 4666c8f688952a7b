/*
 * Keeps one daily reminder notification scheduled while notifications are enabled in preferences,
 * and clears pending ones while the app has focus. Awake registers the instance and schedules at
 * once. Losing focus reschedules and gaining focus clears, so reminders are pending only while the
 * player is away.
 */
using System;
using UnityEngine;

public class LocalNotificationManager : MonoBehaviour
{
    public readonly string notifyMsg = "Come back to the challenge";

    public static LocalNotificationManager Instance;
    
    void Awake()
    {
        LocalNotificationManager.Instance = this;
        SetNotificationInfo();
    }

    public void SetNotificationInfo()
    {
        if (PrefManager.isNotificationEnable())
        {
            // Clearing first leaves a single scheduled reminder when this runs again.
            LocalNotification.ClearNotifications();
            initActiveUserNotification();
        }
    }

    #region init init

    void initActiveUserNotification()
    {
        // Tomorrow at 09:00 local time, repeating every day under notification id 1.
        DateTime today = DateTime.Today.AddDays(1).AddHours(9);
        LocalNotification.SendRepeatingNotification(1, today, new TimeSpan(1, 0, 0, 0),
            Application.productName, notifyMsg, Color.black, true, false, true,
            "app_icon", null, "default");
    }

    #endregion

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            LocalNotification.ClearNotifications();
        }
        else
        {
            if (PrefManager.isNotificationEnable())
            {
                SetNotificationInfo();
            }
            else
            {
                LocalNotification.ClearNotifications();
            }
        }
    }

    /// <summary>
    /// SetNotificationInfo rereads the stored preference, so save the new setting before calling
    /// this with true; otherwise nothing is scheduled.
    /// </summary>
    public void UpdateNoficication(bool value)
    {
        LocalNotification.ClearNotifications();
        if (value)
        {
            SetNotificationInfo();
        }
    }
}
