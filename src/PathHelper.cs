/*
 * Holds the file paths for cached data under Unity's persistentDataPath and for bundled data under
 * Assets/Resources. It also has helpers that add a mode name to each data root. Cache files use
 * the .data extension and resource files use .txt.
 */
using System;
using System.IO;
using UnityEngine;

public sealed class PathHelper
{
	public static readonly string CACHE_ROOT_DIRECTORY = Application.persistentDataPath;

	public static string CACHE_FILE_EXTENSION = ".data";

	public static string CACHE_DATA_DIRECTORY = Path.Combine (CACHE_ROOT_DIRECTORY, "data");

	public static string CACHE_REMOTE_CONFIG_FILE = Path.Combine (CACHE_DATA_DIRECTORY, "remote.data");

	/// <summary>
	/// This field must stay above the fields that use it. Static initializers run in textual order,
	/// so a later declaration would be read as null.
	/// </summary>
	private static string GAME_CONFIG_FILENAME = "gameConfig";

	public static string CACHE_CONFIG_FILE = Path.Combine (CACHE_DATA_DIRECTORY, GAME_CONFIG_FILENAME + CACHE_FILE_EXTENSION);

	public static string CACHE_DATA_TEMP_DIRECTORY = Path.Combine (CACHE_ROOT_DIRECTORY, "temp");

	public static string CACHE_CONFIG_TEMP_FILE = Path.Combine (CACHE_DATA_TEMP_DIRECTORY, GAME_CONFIG_FILENAME + CACHE_FILE_EXTENSION);

	/// <summary>
	/// Built from the process's current directory, so it points at the project's Resources folder
	/// only when the process runs from the project root.
	/// </summary>
	public static readonly string RES_ROOT = Path.Combine (Path.Combine (Environment.CurrentDirectory, "Assets"), "Resources");

	public static readonly string RES_DATA_ROOT = Path.Combine (PathHelper.RES_ROOT, "data");

	public static string RES_FILE_EXTENSION = ".txt";

	public static string RES_CONFIG_FILE = Path.Combine (RES_DATA_ROOT, GAME_CONFIG_FILENAME + RES_FILE_EXTENSION);

	/// <summary>
	/// Relative to the Resources folder and without an extension, unlike the absolute
	/// RES_CONFIG_FILE.
	/// </summary>
	public static string RES_CONFIG_FILE_1 = Path.Combine ("data", GAME_CONFIG_FILENAME);

	public static string getCacheDataDir (string mode)
	{
		return Path.Combine (PathHelper.CACHE_DATA_DIRECTORY, mode);
	}

	public static string getCacheTempDataDir (string mode)
	{
		return Path.Combine (PathHelper.CACHE_DATA_TEMP_DIRECTORY, mode);
	}

	public static string getResDataDir (string mode)
	{
		return Path.Combine (PathHelper.RES_DATA_ROOT, mode);
	}

	/// <summary>
	/// For example, mode "NORMAL" gives data/NORMAL, joined with the platform separator.
	/// </summary>
	public static string getResDataDir1 (string mode)
	{
		return Path.Combine ("data", mode);
	}
}
