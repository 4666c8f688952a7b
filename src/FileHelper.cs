using System;
using System.IO;

/// <summary>
/// File access for the caches under PathHelper's folders.
/// </summary>
public static class FileHelper
{
    public static void WriteAllText(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
    }

    /// <summary>
    /// Null when the file cannot be read.
    /// </summary>
    public static string readAllText(string path)
    {
        try
        {
            return File.ReadAllText(path);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Deletes the cached game config and the level folders, and keeps the remote config cache.
    /// </summary>
    public static void DeleteAllCacheFiles()
    {
        deleteFile(PathHelper.CACHE_CONFIG_FILE);
        if (Directory.Exists(PathHelper.CACHE_DATA_DIRECTORY))
        {
            foreach (string dir in Directory.GetDirectories(PathHelper.CACHE_DATA_DIRECTORY))
            {
                Directory.Delete(dir, true);
            }
        }
    }

    public static void DeleteRemoteConfigCacheFile()
    {
        deleteFile(PathHelper.CACHE_REMOTE_CONFIG_FILE);
    }

    public static void DeleteTempDir()
    {
        if (Directory.Exists(PathHelper.CACHE_DATA_TEMP_DIRECTORY))
        {
            Directory.Delete(PathHelper.CACHE_DATA_TEMP_DIRECTORY, true);
        }
    }

    /// <summary>
    /// The rest files are the downloaded level files still waiting in the temp folder.
    /// </summary>
    public static void DeleteRestFiles()
    {
        DeleteTempDir();
    }

    private static void deleteFile(string path)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }
}
