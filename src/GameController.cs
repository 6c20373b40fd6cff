using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Controls AudioTexture generation, background image, granulator mouse location, rendering, and other actions in the main Play_01 scene.
/// </summary>
public class GameController : MonoBehaviour
{
	public Sampler sampler;
	public AudioTexture audioTexture;
	public Image background;
	public Granulator granulator;
	public AudioRenderer audioRenderer;
	public Button RenderButton;
	public Scrollbar scrollGrainPitch;
	public Scrollbar scrollGrainInterval;
	public Scrollbar scrollGrainRandomness;

	void Start ()
	{
		if (Global.SELECTED_SOURCE == Global.FileSource.PRESET)
		{
			sampler.SetSound (Global.SELECTED_CLIP, GenerateTextureAndApply);
		}
		else if (Global.SELECTED_SOURCE == Global.FileSource.BUNDLE)
		{
			sampler.SetSound(Global.SELECTED_CLIP, GenerateTextureAndApply);
		}
		else if (Global.FILENAME.Length > 0)
		{
			StartCoroutine (sampler.SetSound (Global.FILENAME, GenerateTextureAndApply));
		}
		else
		{
			Debug.LogError("No filename has been set. Cannot load unknown audio file.");
		}
	}

	/// <summary>
	/// Runs as the load callback from every branch in Start, so the texture is built only after the
	/// sampler holds the sound.
	/// </summary>
	void GenerateTextureAndApply()
	{
		// Generate the texture
		var myTexture = audioTexture.GenerateTexture ();
		
		// Apply it to the background
		if (background != null)
		{
			background.GetComponent<Image>().overrideSprite = Sprite.Create(myTexture, new Rect(0f, 0f, myTexture.width, myTexture.height), new Vector2(0.5f, 0.5f));
		}
	}

	void Update()
	{
		// Normalised to 0..1 of the screen; the upper half (Y above 0.5) is the waveform area.
		Global.MOUSE_X = Input.mousePosition.x / Screen.width;
		Global.MOUSE_Y = Input.mousePosition.y / Screen.height;

		// Update the granulator position
		if (Global.MOUSE_Y > 0.5 && Input.GetMouseButton (0)) // Is the mouse in the waveform area and is the left button pressed
		{
			// Remaps the upper half 0.5..1 to 0..1, e.g. Y 0.75 becomes 0.5, which the granulator
			// uses as grain size.
			granulator.SetMouse(Global.MOUSE_X, (Global.MOUSE_Y - 0.5f) * 2f);
		}

		// Sliders are pushed every frame, so the granulator always follows the current slider
		// values.
		granulator.SetPitchIntervalRandomness (scrollGrainPitch.value, scrollGrainInterval.value, scrollGrainRandomness.value);

		// Back key on disconnected device or ESC key on editor returns to the menu.
		if (Input.GetKeyDown("escape"))
		{
			SceneManager.LoadScene("Select_01");		
		}
	}
	
	public void ToggleRender()
	{
		if (audioRenderer.Rendering) // If already rendering, stop and render
		{
			string path = Global.RENDER_PATH;
			
			if (!System.IO.Directory.Exists(path))
			{
				System.IO.Directory.CreateDirectory(path);
			}
			
			// Second resolution: two renders saved in the same second get the same name.
			string filename = path + "/Granular_" + System.DateTime.Now.ToString ("yyyy-MM-dd_HH-mm-ss") + ".wav";
			
			// Rendering is switched off before Save so the file is written after capture has
			// stopped.
			audioRenderer.Rendering = false;
			audioRenderer.Save (filename);
			RenderButton.GetComponentInChildren<Text> ().text = "Start\nRender";
			
			sampler.Stop ();
			// Leaving the scene right after saving shows the new file in the renders list.
			SceneManager.LoadScene ("Renders_01");

		}
		else // Start
		{
			RenderButton.GetComponentInChildren<Text> ().text = "Stop\nand\nSave";
			audioRenderer.Rendering = true;
		}
	}
}
