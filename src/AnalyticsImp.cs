/*
 * Forwards app events to two analytics back ends. init starts Umeng.Analytics with a fixed key and
 * the "Official" channel, then initialises FBAnalytics, and has to run before any event is logged.
 * Every LogAppEvent overload ends up in the first one. That method sends a string-valued copy of
 * the parameters to Umeng and the original object dictionary to FBAnalytics. When the static
 * openStatics switch is false, every event is dropped.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsImp
{
    /// <summary>
    /// When false, LogAppEvent returns before either back end sees the event; nothing in this class
    /// changes it.
    /// </summary>
    private static bool openStatics = true;

    public static void init()
    {
        string platformKey = string.Empty;
        platformKey = "YOUR_UMENG_APP_KEY";
        Umeng.Analytics.StartWithAppKeyAndChannelId(platformKey, "Official");
        FBAnalytics.init();
    }

    public static void LogAppEvent(string name, float? valueSum = null, Dictionary<string, object> parameters = null)
    {
        if (!openStatics)
            return;
        
        // A null or empty parameter dictionary comes back as null, so the event is sent to Umeng
        // without parameters.
        Dictionary<string, string> paras = dictionary2Parameters(parameters);
        if (paras != null)
            Umeng.Analytics.Event(name, paras);
        else
            Umeng.Analytics.Event(name);

        // Errors from FBAnalytics are logged and swallowed so the caller carries on; the Umeng
        // call above has no such guard.
        try
        {
            FBAnalytics.LogAppEvent(name, valueSum, parameters);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
    }

    public static void LogAppEvent(string name, Dictionary<string, object> parameters)
    {
        LogAppEvent(name, 0, parameters);
    }

    public static void LogAppEvent(string name, string key, object value)
    {
        // The value is turned into a string before it reaches either back end, and null becomes
        // the empty string; e.g. ("x", "level", 3) sends {"level": "3"}.
        LogAppEvent(name, 0, new Dictionary<string, object>() {{key, value == null ? string.Empty : value.ToString()}});
    }

    /// <summary>
    /// Returns null rather than an empty dictionary for null or empty input; otherwise each value
    /// becomes its ToString text, with null values becoming the empty string.
    /// </summary>
    private static Dictionary<string, string> dictionary2Parameters(
        Dictionary<string, object> parameters = null)
    {
        if (parameters == null || parameters.Count <= 0)
            return null;

        Dictionary<string, string> paras = new Dictionary<string, string>();
        foreach (KeyValuePair<string, object> item in parameters)
        {
            paras.Add(item.Key, item.Value == null ? string.Empty : item.Value.ToString());
        }

        return paras;
    }
}
