using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;

/// <summary>
/// Controls actual file loading when "OK" button is pressed (in the Select_01 menu scene), text in the main title menu scene, cool background effects, and other actions.
/// </summary>
public class MenuController : MonoBehaviour
{
	public Text lblPath;

	void Start ()
	{
		// General initialization
		string bundleFilename = "bundle01";

		if (!BundleManager.BundleLoaded (bundleFilename))
		{
			// Downloads are started without waiting; the scene continues while they load.
			StartCoroutine (BundleManager.DownloadBundle (bundleFilename, null));
		}

		string bundleFilename2 = "bundle02";

		if (!BundleManager.BundleLoaded (bundleFilename2))
		{
			StartCoroutine (BundleManager.DownloadBundle (bundleFilename2, null));
		}

		// Get the path to sd card or application data, whichever is available
		var placedPath = false;

		// On Android the SD card folder is preferred; any exception falls back to
		// persistentDataPath.
		if (Application.platform == RuntimePlatform.Android)
		{
			// Try to create the sd card path
			try
			{
				string sdCardPath = Global.SD_CARD_PATH;

				if (!System.IO.Directory.Exists (sdCardPath))
				{
					System.IO.Directory.CreateDirectory (sdCardPath);
				}
				
				Global.SOUND_PATH = sdCardPath;
				placedPath = true;
			}
			catch (Exception exc)
			{
				Debug.Log("Unable to access sd card: " + exc.Message);
			}
		}

		// Try to create the Application.persistentDataPath path
		if(!placedPath)
		{
			string appDataPath = Application.persistentDataPath;
			
			if (!System.IO.Directory.Exists (appDataPath))
			{
				System.IO.Directory.CreateDirectory (appDataPath);
			}
			
			Global.SOUND_PATH = appDataPath;
			placedPath = true;
		}

		// Refer to the sd card location in the lblPath
		if (lblPath != null)
		{
			lblPath.text = "Put .wav files only in " + Global.SOUND_PATH;

			if (Application.platform == RuntimePlatform.Android)
			{
				// Only mentions the SD folder when SOUND_PATH fell back elsewhere.
				if (!Global.SOUND_PATH.Contains ("sdcard"))
				{
					lblPath.text += "\n or in " + Global.SD_CARD_PATH;
				}
			}
		}
	}
	
	public void GoToSelect()
	{
		SceneManager.LoadScene("Select_01");
	}
	
	public void GoToHelp()
	{
		SceneManager.LoadScene("Help_01");
	}
	
	public void GoToRenders()
	{
		SceneManager.LoadScene("Renders_01");
	}
	
	void Update ()
	{
		// Back key on disconnected device or ESC key on editor Quits the application.
		if (Input.GetKeyDown("escape"))
		{
			Application.Quit();
		}
	}
}
