// Stand-in for the Google Play OBB downloader plug-in (GooglePlayDownloader), written from its
// caller DownloadObbExample.cs. It answers truthfully for this machine: it is not Android, so
// there is no expansion-file storage and nothing to fetch.
using System;
using System.IO;

public static class GooglePlayDownloader
{
    public static bool RunningOnAndroid()
    {
        return OperatingSystem.IsAndroid();
    }

    /// <summary>The expansion-file folder, or null when there is none (always, off Android).</summary>
    public static string GetExpansionFilePath()
    {
        return null;
    }

    /// <summary>The main expansion file (main.*.obb) in the given folder, or null if absent.</summary>
    public static string GetMainOBBPath(string expansion_file_path)
    {
        if (expansion_file_path == null || !Directory.Exists(expansion_file_path))
        {
            return null;
        }
        string[] files = Directory.GetFiles(expansion_file_path, "main.*.obb");
        return files.Length > 0 ? files[0] : null;
    }

    /// <summary>Fetching needs the Play Store, which this machine does not have: does nothing.</summary>
    public static void FetchOBB()
    {
    }
}
