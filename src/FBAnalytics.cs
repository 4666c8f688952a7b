/*
 * Wraps Facebook SDK event and purchase logging so callers need not check initialization first. If
 * the SDK is not ready, it is initialized, the app is activated, and the same call is repeated
 * from the init callback with the original arguments.
 */
using System.Collections.Generic;
using Facebook.Unity;

public class FBAnalytics
{
	public static void LogAppEvent (string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
	{
		if (FB.IsInitialized) {
			FB.LogAppEvent (logEvent, valueToSum, parameters);
		} else {
			FB.Init (delegate {
				FB.ActivateApp ();
				FBAnalytics.LogAppEvent (logEvent, valueToSum, parameters);
			}, null, null);
		}
	}

	public static void LogPurchase (float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
	{
		if (FB.IsInitialized) {
			FB.LogPurchase (logPurchase, currency, parameters);
		} else {
			FB.Init (delegate {
				FB.ActivateApp ();
				FBAnalytics.LogPurchase (logPurchase, currency, parameters);
			}, null, null);
		}
	}

	/// <summary>
	/// Optional warm-up that starts initialization early; it does nothing once the SDK is
	/// initialized.
	/// </summary>
	public static void init ()
	{
		if (!FB.IsInitialized) {
			FB.Init (delegate {
				FB.ActivateApp ();
			}, null, null);
		}
	}
}
