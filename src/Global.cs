/*
 * Static settings shared between scenes: the chosen audio source with its clip or filename, the
 * sound and render folders, and the pointer position as screen fractions. GetFileList lists a
 * folder's files, and ShareAndroid opens Android's send chooser for one file through Java interop.
 */
using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Provides properties and methods for global use.
/// </summary>
public class Global
{
	public static FileSource SELECTED_SOURCE = FileSource.USER;
	public static string SD_CARD_PATH = "/mnt/sdcard/Granular/";
	public static string SOUND_PATH = string.Empty;
	/// <summary>
	/// The folder that ToggleRender writes renders into.
	/// </summary>
	public static string RENDER_PATH = Application.persistentDataPath + "/Renders";
	public static string FILENAME = string.Empty;
	public static AudioClip SELECTED_CLIP = null;
	public static AudioClip[] DefaultSounds;
	public static string SOUND_BUNDLE = string.Empty;
	/// <summary>
	/// Written each frame by GameController as fractions of screen width and height.
	/// </summary>
	public static float MOUSE_X = 0.01f;
	public static float MOUSE_Y = 0.01f;
	
	public enum FileSource
	{
		PRESET, BUNDLE, USER, BROWSE
	}

	public static FileInfo[] GetFileList(string path)
	{
		FileInfo[] fileInfo = null;
		
		// An empty or missing path returns null rather than an empty array, so callers must check
		// for null.
		if (path.Length > 0 && Directory.Exists(path))
		{
			Debug.Log("Audio files must be in this folder " + path);
			DirectoryInfo dirInfo = new DirectoryInfo(path);
			fileInfo = dirInfo.GetFiles();
		}
		
		return fileInfo;
	}

	public static void ShareAndroid(string path)
	{
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		// The wildcard type lets any receiving app accept the file.
		intentObject.Call<AndroidJavaObject>("setType", "*/*");
		
		// File can be found in persistent data path on device.
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

		
		Debug.Log ("Attempting to attach file://" + path);
		
		AndroidJavaObject fileJavaObj =  new AndroidJavaObject ("java.io.File", path);

		AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + path);
		// The existence check is only logged, and the send goes ahead whatever it returns.
		bool fileExists = fileJavaObj.Call<bool> ("exists");
		Debug.Log ("File exists: " + fileExists);

		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uri);
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("startActivity", intentObject);
	}
}
