/*
 * Runs the sound-selection screen: it decides where sounds come from (presets, an asset bundle, a
 * user folder or a file browser) and stores the choice in static Global fields. Start returns to
 * the menu when no presets exist; otherwise it resolves Global.SOUND_PATH, scans it for user files
 * and calls UpdateSelectedFile. UpdateSelectedFile maps the dropdown caption to a source and the
 * scrollbar position to a file index. For the Browse source, a file browser is opened instead, and
 * its Output callback stores the chosen path. Escape returns to the menu scene, and GoToPlay loads
 * the play scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using DorleRen.FileBrowser;

public class SelectController : MonoBehaviour {

    public Text lblSelectedFile;
    public Dropdown dropFileSource;
    public Scrollbar scrlSelectedFile;
    public Button btnBrowse;
    /// <summary>
    /// Files found in Global.SOUND_PATH at Start, indexed by the scrollbar for the User Folder
    /// source.
    /// </summary>
    private FileInfo[] userFileList;
    private string[] bundleFiles;

    public GameObject FileBrowserAndroid;
    public GameObject FileBrowserWindows;
    private SkywardFileBrowser fileBrowser;
    /// <summary>
    /// Start folder and extension filter handed to the browser in OpenFileBrowser.
    /// </summary>
    private string defaultPath = "/";
    private string[] extensions = { "wav", "wave" };

    void Start()
    {
        // Without presets this screen returns to the menu, and the rest of Start is skipped.
        if(Global.DefaultSounds == null)
        {
            GoToMenu();
            return;
        }

        SetupFileBrowser();

        bool foundPath = false;
        // On Android the SD card path is tried first and created if absent; any exception leaves
        // foundPath false, so the persistent data path is used instead.
        if(Application.platform == RuntimePlatform.Android)
        {
            try
            {
                string sdCardPath = Global.SD_CARD_PATH;
                if(!System.IO.Directory.Exists(sdCardPath))
                {
                    System.IO.Directory.CreateDirectory(sdCardPath);
                }

                Global.SOUND_PATH = sdCardPath;
                foundPath = true;
            }
            catch(System.Exception ex)
            {
                Debug.Log("Unable to access sd card: " + ex.Message);
            }
        }

        if(!foundPath)
        {
            string dataPath = Application.persistentDataPath;
            if (!System.IO.Directory.Exists(dataPath))
            {
                System.IO.Directory.CreateDirectory(dataPath);
            }

            Global.SOUND_PATH = dataPath;
            foundPath = true;
        }

        // The user file list is only read here, so files added later are not seen until Start runs
        // again.
        userFileList = Global.GetFileList(Global.SOUND_PATH);
        UpdateSelectedFile();
    }

    public void UpdateSelectedFile()
    {
        // Bundle files are queried again on every update, unlike the user list.
        bundleFiles = BundleManager.GetAllBundledFiles();
        int fileCount = 0;

        // Cases match the dropdown's caption text exactly; a caption matching none leaves
        // SELECTED_SOURCE as it was and fileCount at 0.
        switch (dropFileSource.captionText.text)
        {
            case "Preset":
                Global.SELECTED_SOURCE = Global.FileSource.PRESET;
                fileCount = Global.DefaultSounds.Length;
                break;
            case "Bundle":
                Global.SELECTED_SOURCE = Global.FileSource.BUNDLE;
                fileCount = bundleFiles.Length;
                break;
            case "User Folder":
                Global.SELECTED_SOURCE = Global.FileSource.USER;
                fileCount = userFileList.Length;
                break;
            case "Browse":
                Global.SELECTED_SOURCE = Global.FileSource.BROWSE;
                break;
                
        }

        // Browse shows the button instead of the scrollbar. With fileCount still 0, it falls
        // through to the "No audio files found." label.
        bool visible = (Global.SELECTED_SOURCE == Global.FileSource.BROWSE);
        btnBrowse.gameObject.SetActive(visible);
        scrlSelectedFile.gameObject.SetActive(!visible);

            if (fileCount > 0)
            {
                // The 0 to 1 scrollbar value becomes ceil(value * count) - 1: with 4 files, 0.5
                // gives 1, 1.0 gives 3 and 0 gives -1, which is clamped to 0 below.
                int index = (int)System.Math.Ceiling(scrlSelectedFile.value * fileCount) - 1;

                if (index < 0)
                {
                    index = 0;
                }

                if (Global.SELECTED_SOURCE == Global.FileSource.PRESET && Global.DefaultSounds.Length > 0)
                {
                    Global.SELECTED_CLIP = Global.DefaultSounds[index];
                    lblSelectedFile.text = Global.SELECTED_CLIP.name;
                }
                else if (Global.SELECTED_SOURCE == Global.FileSource.BUNDLE && bundleFiles.Length > 0)
                {
                    // The bundle name is fixed, and the clip is fetched from it by file name.
                    Global.SOUND_BUNDLE = "bundle01";
                    Global.SELECTED_CLIP = BundleManager.GetAudioClip(bundleFiles[index]);
                    lblSelectedFile.text = bundleFiles[index];
                }
                else if (Global.SELECTED_SOURCE == Global.FileSource.USER && userFileList.Length > 0)
                {
                    // The user source stores only the path in FILENAME, not a clip, unlike the
                    // preset and bundle sources.
                    Global.FILENAME = userFileList[index].FullName;
                    lblSelectedFile.text = userFileList[index].Name;
                }
                else
                {
                    lblSelectedFile.text = "No audio files found.";
                }
            }
            else
            {
                lblSelectedFile.text = "No audio files found.";
            }
    }

    public void GoToPlay()
    {
        SceneManager.LoadScene("Play_01");
    }

    void GoToMenu()
    {
        SceneManager.LoadScene("Menu_01");
    }

    void Update()
    {
        if (Input.GetKeyDown("escape"))
        {
            GoToMenu();
        }
    }

    private void SetupFileBrowser()
    {
        // Builds the browser from the FileBrowserAndroid prefab and keeps its component for
        // OpenFile.
        var browser = Instantiate(FileBrowserAndroid);
        fileBrowser = browser.GetComponent<SkywardFileBrowser>();

        fileBrowser.Settings.RequireFileExtensionInSaveMode = true;
        fileBrowser.Settings.ShowHiddenFiles = true;
        fileBrowser.Settings.RestrictOutputToOneFile = true;

        #region IMPORTANT SETTINGS FOR SAVING USER SETTINGS

        //When true, the file browser will no longer forget what you last set it up as.
        fileBrowser.Settings.SaveSettingsToPlayerPrefs = true;

        //Here you set the name of the save file.
        fileBrowser.Settings.SettingsSaveFileName = "GranularFileBrowserSettings";

        #endregion
    }

    public void OpenFileBrowser()
    {
        // Output receives the selected paths and ClosedWindow runs when the window closes.
        fileBrowser.OpenFile(defaultPath, Output, ClosedWindow, extensions);
    }

    void Output(string[] output)
    {
        // With RestrictOutputToOneFile set, only the first path is used; an empty array leaves the
        // current selection unchanged.
        if(output.Length > 0)
        {
            Global.FILENAME = output[0];
            Global.SELECTED_SOURCE = Global.FileSource.BROWSE;
            lblSelectedFile.text = Global.FILENAME;
        }
    }

    void ClosedWindow()
    {
        Debug.Log("File browser window closed");
    }
}
