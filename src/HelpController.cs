using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Controls the text displayed in the Help_01 menu scene.
/// </summary>
public class HelpController : MonoBehaviour {
	public Text HelpText;

	void Start()
	{
		var helpString = string.Empty;
		helpString += "<b>Instructions</b>\n";
		helpString += "  The location of your finger on the waveform controls grain size and location. The first slider is pitch variation. The second slider is time between grains. The third slider is randomness.\n";
		helpString += "  Press the back button to return to the menu.\n";
		// These instructions describe SD_CARD_PATH, which MenuController creates on Android.
		helpString += "  Create a folder called Granular in the root of your sd card. Put input audio files in that folder. Disconnect the device from your computer before starting this app, or it will not be able to access the sd card.\n";

		helpString += "\n<b>Input</b>\n";
		// Lists both input folders MenuController may pick for SOUND_PATH.
		helpString += Application.persistentDataPath + "\n";
		helpString += Global.SD_CARD_PATH + "\n";

		helpString += "\n<b>Output</b>\n" + Global.RENDER_PATH + "\n";

		HelpText.text = helpString;
	}

	void Update ()
	{
		// Back key on disconnected device or ESC key on editor returns to the menu.
		if (Input.GetKeyDown("escape"))
		{
			SceneManager.LoadScene("Menu_01");		
		}
	}
}
