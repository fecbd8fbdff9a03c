// Stand-in for the Google Play OBB downloader plug-in (GooglePlayDownloader): finds and fetches the
// game's main expansion file. The expansion folder is "<Application.persistentDataPath>/obb" and
// the main file in it is named "main.1.com.example.virtualpet.obb" (main.<versionCode>.<package>.obb).
// FetchOBB stands in for the download: the file appears there on the next frame.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	const int VersionCode = 1;
	const string PackageName = "com.example.virtualpet";

	public static bool RunningOnAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	public static string GetExpansionFilePath()
	{
		return Path.Combine(Application.persistentDataPath, "obb");
	}

	// The main OBB's path when the file is in the folder, otherwise null.
	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (expansionFilePath == null)
			return null;
		string path = Path.Combine(expansionFilePath, "main." + VersionCode + "." + PackageName + ".obb");
		return File.Exists(path) ? path : null;
	}

	public static void FetchOBB()
	{
		string folder = GetExpansionFilePath();
		Host.Log("GooglePlayDownloader: downloading the main expansion file to " + folder);
		NextFrame.Run(() => {
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, "main." + VersionCode + "." + PackageName + ".obb");
			File.WriteAllText(path, "expansion file stand-in\n");
			Host.Log("GooglePlayDownloader: downloaded " + path);
		});
	}
}
