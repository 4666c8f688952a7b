// Stand-in for the Android local notification plugin's LocalNotification: keeps the scheduled
// notifications (Scheduled, by id) and prints one "[notify] ..." line per request.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotification
{
    public static readonly Dictionary<int, (DateTime at, TimeSpan every, string title, string message)> Scheduled =
        new Dictionary<int, (DateTime, TimeSpan, string, string)>();

    public static void SendRepeatingNotification(int id, DateTime at, TimeSpan every, string title, string message,
        Color bgColor, bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string channel)
    {
        Scheduled[id] = (at, every, title, message);
        Console.WriteLine("[notify] repeat id=" + id + " at " + at.ToString("yyyy-MM-dd HH:mm") + " every " + every
            + " \"" + title + "\": \"" + message + "\"");
    }

    public static void ClearNotifications()
    {
        Scheduled.Clear();
        Console.WriteLine("[notify] clear");
    }
}
