using System;
using UnityEngine;

public class ShareUtil
{
	public static void ShareNative (string shareText, string imagePath, string url, string subject = "")
	{
		// Android only: every call here goes through JNI to the Android player.
		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
		AndroidJavaObject intent = new AndroidJavaObject ("android.content.Intent", new object[0]);
		intent.Call<AndroidJavaObject> ("setAction", new object[] {
			intentClass.GetStatic<string> ("ACTION_SEND")
		});
		AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
		AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject> ("parse", new object[] {
			"file://" + imagePath
		});
		intent.Call<AndroidJavaObject> ("putExtra", new object[] {
			intentClass.GetStatic<string> ("EXTRA_STREAM"),
			uri
		});
		intent.Call<AndroidJavaObject> ("setType", new object[] {
			"image/jpeg"
		});
		intent.Call<AndroidJavaObject> ("putExtra", new object[] {
			intentClass.GetStatic<string> ("EXTRA_TEXT"),
			shareText
		});
		AndroidJavaClass unityPlayerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject> ("currentActivity");
		// The chooser lets the user pick the target app; subject is its title.
		AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", new object[] {
			intent,
			subject
		});
		currentActivity.Call ("startActivity", new object[] {
			chooser
		});
	}
}
