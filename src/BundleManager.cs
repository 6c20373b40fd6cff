using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;


/// <summary>
/// This class manages asset bundles and their files.
/// </summary>
public class BundleManager : MonoBehaviour {
    /// <summary>
    /// These are static, so all BundleManager instances share them, and they outlive any single
    /// instance.
    /// </summary>
    private static Dictionary<string, AssetBundle> bundles;
    private static Dictionary<string, string> assetBundleManifest;
    /// <summary>
    /// The bundle host's address, a setting that the start points at another host.
    /// </summary>
    public static string baseBundleUrl = "https://www.bundle-host.example/Granular/AssetBundles";

    /// <summary>
    /// On initialization.
    /// </summary>
    void Start() {
        InitializeIfNull();
    }

    /// <summary>
    /// Static callers use this so the dictionaries exist even before any Start has run.
    /// </summary>
    public static void InitializeIfNull() {
        if (bundles == null) {
            bundles = new Dictionary<string, AssetBundle>();
        }

        if (assetBundleManifest == null) {
            assetBundleManifest = new Dictionary<string, string>();
        }
    }

    /// <summary>
    /// On destruction.
    /// </summary>
	void OnDestroy() {
	}

    /// <summary>
    /// Get the bundle from the specified name.
    /// </summary>
    /// <param name="name">Name.</param>
    public static AssetBundle GetBundle(string name) {
        if (bundles != null && bundles.ContainsKey(name)) {
            return bundles[name];
        } else {
            return null;
        }
    }

    public static bool BundleLoaded(string name) {
        if (bundles != null && bundles.ContainsKey(name) && bundles[name] != null) {
            return true;
        } else {
            return false;
        }
    }

    public static IEnumerator DownloadBundle(string bundleName, Action downloadCallback = null) {
        Debug.Log("Attempting to load bundle " + bundleName + "...");
        // With the version fixed at 1, a cached copy for this URL is reused instead of being
        // downloaded again.
        WWW www = WWW.LoadFromCacheOrDownload(getFullBundleUrl(bundleName), 1);

        yield return www;

        // Handle any errors
        if (!String.IsNullOrEmpty(www.error)) {
            Debug.LogError("Error while downloading bundle " + bundleName + ": " + www.error);
        } else {
            // Get bundle
            AssetBundle newBundle = www.assetBundle;

            // Handle missing bundles
            if (newBundle == null) {
                Debug.LogError("Unable to save bundle " + bundleName + ": Bundle is null!");
            } else {
                // Create list of existing bundles if bundle list doesn't exist!
                if (bundles == null) {
                    bundles = new Dictionary<string, AssetBundle>();
                }
               
                // Get list of files
                string[] filesInBundle = BundleManager.getFilesInBundle(newBundle);
                // Maps each manifest line to this bundle. A file already listed by another bundle
                // is remapped to this one.
                BundleManager.storeBundleManifest(bundleName, filesInBundle);

                // Save bundle to bundles
                bundles[bundleName] = newBundle;
                Debug.Log("Successfully loaded " + bundleName + ".");
            }
        }

        // Runs on failure too, so callers should check BundleLoaded rather than assume success.
        if (downloadCallback != null) {
            downloadCallback();
        }
    } 

    /// <summary>
    /// Determines the bundle platform.
    /// </summary>
    /// <returns>The platform the Bundle should be for.</returns>
    private static string getBundlePlatform() {
        // Every platform except the Windows editor uses the Android bundles.
        if (Application.platform == RuntimePlatform.Android) {
            return "Android";
        } else if (Application.platform == RuntimePlatform.WindowsEditor) //Load from editor too
        {
            return "Windows";
        } else {
            return "Android";
        }
    }

    /// <summary>
    /// Constructs the full URL for the bundle.
    /// </summary>
    /// <returns>The full URL for the Bundle.</returns>
    /// <param name="bundleName">Bundle name.</param>
    private static string getFullBundleUrl(string bundleName) {
        // For bundle "sounds" on Android, this gives baseBundleUrl + "/Android/sounds".
        return BundleManager.baseBundleUrl + "/" + getBundlePlatform() + "/" + bundleName;
    }

    /// <summary>
    /// Gets the files in bundle.
    /// </summary>
    /// <returns>The files in bundle.</returns>
    /// <param name="bundle">Bundle.</param>
    private static string[] getFilesInBundle(AssetBundle bundle) {
        TextAsset manifest = bundle.LoadAsset<TextAsset>("manifest");

        // A missing manifest yields null, so the bundle is still stored but lists no files.
        if (manifest == null) {
            Debug.LogError("Unable to get manifest file from bundle!");
        } else {
            // Get manifest text
            string manifestText = manifest.text;

            // Retrieve each line
            string[] lines = Regex.Split(manifestText, "\r\n|\r|\n");

            // Handles Windows, old Mac and Unix line endings. A trailing newline leaves an empty
            // entry that gets stored as a file name.
            return lines;
        }
        return null;
    }

    /// <summary>
    /// Stores the bundle manifest.
    /// </summary>
    /// <param name="bundleName">The name of the bundle.</param>
    /// <param name="assets">A list of all assets in the bundle.</param>
	private static void storeBundleManifest(string bundleName, string[] assets) {
        InitializeIfNull();

        if (assets == null) {
            return;
        }

        foreach (var asset in assets) {
            assetBundleManifest[asset] = bundleName;
        }
            
	}

    /// <summary>
    /// The order follows dictionary enumeration, which is not guaranteed to match download order.
    /// </summary>
    public static string[] GetAllBundledFiles() {
        InitializeIfNull();

        int i = 0;
        string[] assetList = new string[assetBundleManifest.Count];
        foreach (KeyValuePair<string, string> pair in assetBundleManifest) {
            assetList[i] = pair.Key;
            i++;
        }
        return assetList;
    }

    public static AudioClip GetAudioClip(string name) {
        // Returns null for names in no downloaded manifest.
        if (assetBundleManifest!= null && assetBundleManifest.ContainsKey(name)) {
            string bundleName = assetBundleManifest[name];
            return GetBundle(bundleName).LoadAsset<AudioClip>(name);
        }
            
        return null;
    }
}
