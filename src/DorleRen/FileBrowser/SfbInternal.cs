#region Includes
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
#endregion

namespace DorleRen.FileBrowser
{
	/// <summary>
	/// Runs the browser's window: the folder it shows, the list of its sub-folders and files, the selection and the buttons.
	/// </summary>
	public class SfbInternal
	{
		#region Private Variables
		private SkywardFileBrowser browser;
		private SfbWindow window;
		private Text pathLabel;
		private Transform listArea;
		private bool listenersSet = false;
		private string currentPath;
		private string[] extensions;
		private Action<string[]> output;
		private Action closed;
		private List<string> selectedPaths = new List<string> ();
		#endregion

		/// <summary>
		/// Finds the window, its path label and its list area in the browser's hierarchy.
		/// </summary>
		public SfbInternal (SkywardFileBrowser fileBrowser)
		{
			browser = fileBrowser;
			window = fileBrowser.GetComponentInChildren<SfbWindow> (true);
			window.fileBrowser = this;
			pathLabel = window.transform.Find ("PathLabel").GetComponent<Text> ();
			listArea = window.transform.Find ("List");
		}

		#region Public Methods
		public void Open (string path, Action<string[]> newOutput, Action newClosed, string[] newExtensions)
		{
			output = newOutput;
			closed = newClosed;
			extensions = newExtensions;
			selectedPaths.Clear ();
			window.gameObject.SetActive (true);

			// The buttons find this browser through their window, which must be active by now.
			if (!listenersSet)
			{
				foreach (SfbButton button in window.GetComponentsInChildren<SfbButton> ())
				{
					button.SetListeners ();
				}
				listenersSet = true;
			}

			ShowFolder (path);
		}

		public void SetButtonListeners (Button button, SfbButtonAction action)
		{
			button.onClick.AddListener (() => OnButton (action));
		}

		/// <summary>
		/// A click on the overlay behind the window closes the browser, as Cancel does.
		/// </summary>
		public void ListenerDisabledWindowPanel ()
		{
			OnButton (SfbButtonAction.Cancel);
		}
		#endregion

		#region Private Methods
		private void OnButton (SfbButtonAction action)
		{
			switch (action)
			{
				case SfbButtonAction.Open:
					output (selectedPaths.ToArray ());
					Close ();
					break;

				case SfbButtonAction.Cancel:
					Close ();
					break;

				case SfbButtonAction.Up:
					DirectoryInfo parent = new DirectoryInfo (currentPath).Parent;
					if (parent != null)
					{
						ShowFolder (parent.FullName);
					}
					break;
			}
		}

		private void Close ()
		{
			window.gameObject.SetActive (false);
			closed ();
		}

		/// <summary>
		/// Lists the sub-folders, then the files with one of the extensions; hidden ones only with ShowHiddenFiles.
		/// </summary>
		private void ShowFolder (string path)
		{
			DirectoryInfo folder = new DirectoryInfo (path);
			currentPath = folder.FullName;
			pathLabel.text = currentPath;

			for (int i = listArea.childCount - 1; i >= 0; i--)
			{
				UnityEngine.Object.Destroy (listArea.GetChild (i).gameObject);
			}

			foreach (DirectoryInfo subFolder in folder.GetDirectories ().Where (IsShown).OrderBy (d => d.Name))
			{
				AddEntry (subFolder.Name + "/", () => ShowFolder (subFolder.FullName));
			}

			foreach (FileInfo file in folder.GetFiles ().Where (IsShown).OrderBy (f => f.Name))
			{
				if (extensions.Contains (file.Extension.TrimStart ('.').ToLowerInvariant ()))
				{
					AddEntry (file.Name, () => SelectFile (file.FullName));
				}
			}
		}

		private bool IsShown (FileSystemInfo entry)
		{
			return browser.Settings.ShowHiddenFiles || (entry.Attributes & FileAttributes.Hidden) == 0;
		}

		/// <summary>
		/// One entry of the list: a button named as it reads.
		/// </summary>
		private void AddEntry (string label, UnityAction pick)
		{
			GameObject entry = new GameObject (label);
			entry.transform.SetParent (listArea);
			entry.AddComponent<Button> ().onClick.AddListener (pick);

			GameObject caption = new GameObject (label);
			caption.transform.SetParent (entry.transform);
			caption.AddComponent<Text> ().text = label;
		}

		/// <summary>
		/// One file at a time with RestrictOutputToOneFile; else each pick adds one.
		/// </summary>
		private void SelectFile (string path)
		{
			if (browser.Settings.RestrictOutputToOneFile)
			{
				selectedPaths.Clear ();
			}

			if (!selectedPaths.Contains (path))
			{
				selectedPaths.Add (path);
			}

			Debug.Log ("Selected " + path);
		}
		#endregion
	}
}
