/*
 * Static helpers that reset saved state: they delete cached level files through FileHelper or
 * clear every PlayerPrefs key, then write a debug log.
 */
using UnityEngine;

public class CacheClear
{
	public static void ClearAllLevelData ()
	{
		FileHelper.DeleteAllCacheFiles ();
		FileHelper.DeleteRestFiles ();
		Debug.Log ("清除所有关卡数据成功!!");
	}

	public static void ClearCachesLevelData ()
	{
		FileHelper.DeleteAllCacheFiles ();
		Debug.Log ("清除缓存关卡数据成功!!");
		FileHelper.DeleteRemoteConfigCacheFile ();
	}

	public static void ClearPref ()
	{
		PlayerPrefs.DeleteAll ();
		Debug.Log ("清除缓存数据成功!!");
	}
}
