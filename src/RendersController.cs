/*
 * Lists the files in the render folder and lets a scrollbar pick one, keeping its full path for
 * playing, deleting and sharing. Start loads the list. UpdateSelectedFile turns the scrollbar
 * value into an index and must run again whenever the list changes, which UpdateFileList does
 * after a delete.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;

/// <summary>
/// Controls the function for playing, sharing, and deleting files in the Renders_01 menu scene.
/// </summary>
public class RendersController : MonoBehaviour
{
	public Scrollbar scrlSelectedFile;
	public Text lblSelectedFile;
	private FileInfo[] fileInfo;
	private string selectedPath = string.Empty;

	void Start ()
	{
		UpdateFileList ();
	}

	private void UpdateFileList()
	{
		fileInfo = Global.GetFileList (Global.RENDER_PATH);
		UpdateSelectedFile ();
	}

	public void UpdateSelectedFile()
	{
		int arrayLength = 0;

		if (fileInfo != null)
		{ 
			arrayLength += fileInfo.Length;
		}

		if (fileInfo != null && fileInfo.Length > 0)
		{
			if (scrlSelectedFile != null && lblSelectedFile != null)
			{
				// With 4 files, a value of 0.3 gives ceil(1.2) - 1 = 1. A value of 0 gives -1,
				// which is clamped to 0. A value of 1 gives 3.
				int index = (int)System.Math.Ceiling(scrlSelectedFile.value * (double)arrayLength) - 1;

				if (index < 0)
				{
					index = 0;
				}
				else if (index > fileInfo.Length - 1)
				{
					index = fileInfo.Length - 1;
				}

				lblSelectedFile.text = fileInfo[index].Name;
				// The path is rebuilt from RENDER_PATH and the file name, which matches the folder
				// that was listed.
				selectedPath = Global.RENDER_PATH + "/" + fileInfo[index].Name;
			}
		}
		else
		{
			// An empty path makes Play and Share refuse, and makes DeleteFile log an error.
			selectedPath = string.Empty;
			lblSelectedFile.text = "No audio files found.";
		}
	}

	void Update ()
	{
		// Back key on disconnected device or ESC key on editor returns to the menu.
		if (Input.GetKeyDown("escape"))
		{
			SceneManager.LoadScene("Menu_01");		
		}
	}
	
	public void DeleteFile()
	{
		if (!string.IsNullOrEmpty (selectedPath) && System.IO.File.Exists(selectedPath))
		{
			System.IO.File.Delete(selectedPath);
			UpdateFileList();
		}
		else
		{
			Debug.LogError("File does not exist at " + selectedPath + "! Unable to delete.");
		}
	}

	public void Play()
	{
		var sampler = GetComponent<Sampler>();

		if (!string.IsNullOrEmpty(selectedPath) && sampler != null)
		{
			sampler.Stop();
			// The sound currently playing is stopped first. Play is then passed as the callback
			// that SetSound runs once the file is loaded.
			StartCoroutine (sampler.SetSound (selectedPath, sampler.Play));
		}
		else
		{
			Debug.Log ("Unable to play sound. Either no sound is selected or there is no Sampler component.");
		}
	}

	public void Stop()
	{
		var sampler = GetComponent<Sampler>();
		
		if (sampler != null)
		{
			sampler.Stop();
		}
	}

	public void Share()
	{
		if (!string.IsNullOrEmpty (selectedPath))
		{
			Global.ShareAndroid (selectedPath);
		}
		else
		{
			Debug.Log ("Unable to share. No file is selected.");
		}
	}
}
