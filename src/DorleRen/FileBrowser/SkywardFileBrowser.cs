#region Includes
using System;
using UnityEngine;
#endregion

namespace DorleRen.FileBrowser
{
	/// <summary>
	/// The browser's settings, kept in PlayerPrefs under SettingsSaveFileName when SaveSettingsToPlayerPrefs is on.
	/// </summary>
	[Serializable]
	public class SfbSettings
	{
		/// <summary>
		/// A plain setting: this browser only opens files and has no save mode.
		/// </summary>
		public bool RequireFileExtensionInSaveMode;
		public bool ShowHiddenFiles;
		public bool RestrictOutputToOneFile;
		public bool SaveSettingsToPlayerPrefs;
		public string SettingsSaveFileName = string.Empty;
	}

	/// <summary>
	/// The file browser on the prefab's root: opens its window to pick files.
	/// </summary>
	public class SkywardFileBrowser : MonoBehaviour
	{
		#region Public Variables
		public SfbSettings Settings = new SfbSettings ();
		#endregion

		#region Private Variables
		private SfbInternal fileBrowser;
		#endregion

		#region Unity Methods
		/// <summary>
		/// Reads back the settings that an earlier browser kept.
		/// </summary>
		void Start ()
		{
			if (Settings.SaveSettingsToPlayerPrefs && PlayerPrefs.HasKey (Settings.SettingsSaveFileName))
			{
				JsonUtility.FromJsonOverwrite (PlayerPrefs.GetString (Settings.SettingsSaveFileName), Settings);
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Opens the window on path; output gets the picked paths on Open, closed runs whenever the window closes.
		/// </summary>
		public void OpenFile (string path, Action<string[]> output, Action closed, string[] extensions)
		{
			if (Settings.SaveSettingsToPlayerPrefs)
			{
				PlayerPrefs.SetString (Settings.SettingsSaveFileName, JsonUtility.ToJson (Settings));
			}

			if (fileBrowser == null)
			{
				fileBrowser = new SfbInternal (this);
			}

			fileBrowser.Open (path, output, closed, extensions);
		}
		#endregion
	}
}
