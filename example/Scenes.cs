using System;
using System.Collections.Generic;
using DorleRen.FileBrowser;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the objects that each of the five scenes holds, wired as the scenes wire them.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		Engine.AddScene("Menu_01", BuildMenu);
		Engine.AddScene("Help_01", BuildHelp);
		Engine.AddScene("Select_01", BuildSelect);
		Engine.AddScene("Play_01", BuildPlay);
		Engine.AddScene("Renders_01", BuildRenders);
	}

	static void BuildMenu()
	{
		GameObject menu = new GameObject("Menu");
		MenuController controller = menu.AddComponent<MenuController>();
		controller.lblPath = Label("lblPath");
		// The project holds no sound art: the presets are blank placeholders, half a second of silence.
		menu.AddComponent<SampleBank>().Samples = new[]
		{
			AudioClip.Create("Blank Preset 1", 22050, 1, 44100, false),
			AudioClip.Create("Blank Preset 2", 22050, 1, 44100, false),
			AudioClip.Create("Blank Preset 3", 22050, 1, 44100, false),
		};
		menu.AddComponent<BundleManager>();
		Button("Select", "Select", controller.GoToSelect);
		Button("Help", "Help", controller.GoToHelp);
		Button("Renders", "Renders", controller.GoToRenders);
	}

	static void BuildHelp()
	{
		new GameObject("Help").AddComponent<HelpController>().HelpText = Label("HelpText");
	}

	static void BuildSelect()
	{
		SelectController controller = new GameObject("Select").AddComponent<SelectController>();
		controller.lblSelectedFile = Label("lblSelectedFile");

		GameObject source = new GameObject("dropFileSource");
		controller.dropFileSource = source.AddComponent<Dropdown>();
		controller.dropFileSource.captionText = Label("dropFileSource", source);
		controller.dropFileSource.AddOptions(new List<string> { "Preset", "Bundle", "User Folder", "Browse" });
		controller.dropFileSource.onValueChanged.AddListener(value => controller.UpdateSelectedFile());

		controller.scrlSelectedFile = Scrollbar("scrlSelectedFile", 0f, controller.UpdateSelectedFile);
		controller.btnBrowse = Button("btnBrowse", "Browse...", controller.OpenFileBrowser);
		Button("Play", "Play", controller.GoToPlay);
		controller.FileBrowserAndroid = FileBrowserPrefab();
	}

	/// <summary>
	/// The file browser's prefab: a root with the window, which holds the overlay, the path label, the list
	/// area and the three buttons. The window opens when the browser does.
	/// </summary>
	static GameObject FileBrowserPrefab()
	{
		GameObject root = new GameObject("FileBrowserAndroid");
		root.AddComponent<SkywardFileBrowser>();
		GameObject window = Child("Window", root);
		window.AddComponent<SfbWindow>();
		Child("Overlay", window).AddComponent<SfbDisabledWindowOverlay>();
		Label("PathLabel", window);
		Child("List", window);
		foreach (SfbButtonAction action in Enum.GetValues(typeof(SfbButtonAction)))
		{
			Button(action.ToString(), action.ToString(), null, window).gameObject.AddComponent<SfbButton>().action = action;
		}
		window.SetActive(false);
		return Engine.Prefab(root);
	}

	static void BuildPlay()
	{
		GameController controller = new GameObject("Game").AddComponent<GameController>();

		// The audio chain, in the order the engine runs its filters.
		GameObject audio = new GameObject("Audio");
		AudioSource source = audio.AddComponent<AudioSource>();
		source.playOnAwake = true;
		source.loop = true;
		controller.sampler = audio.AddComponent<Sampler>();
		controller.audioTexture = audio.AddComponent<AudioTexture>();
		controller.audioTexture.sampler = controller.sampler;
		controller.granulator = audio.AddComponent<Granulator>();
		controller.granulator.sampler = controller.sampler;
		audio.AddComponent<Compressor>();
		controller.audioRenderer = audio.AddComponent<AudioRenderer>();

		controller.background = new GameObject("Background").AddComponent<Image>();
		controller.RenderButton = Button("RenderButton", "Start\nRender", controller.ToggleRender);
		controller.scrollGrainPitch = Scrollbar("scrollGrainPitch", 0.5f, null);
		controller.scrollGrainInterval = Scrollbar("scrollGrainInterval", 0.5f, null);
		controller.scrollGrainRandomness = Scrollbar("scrollGrainRandomness", 0.5f, null);
	}

	static void BuildRenders()
	{
		GameObject renders = new GameObject("Renders");
		RendersController controller = renders.AddComponent<RendersController>();
		// Play passes Sampler.Play as the load callback, so the source does not play on its own as well.
		renders.AddComponent<AudioSource>().playOnAwake = false;
		renders.AddComponent<Sampler>();
		controller.scrlSelectedFile = Scrollbar("scrlSelectedFile", 0f, controller.UpdateSelectedFile);
		controller.lblSelectedFile = Label("lblSelectedFile");
		Button("Play", "Play", controller.Play);
		Button("Stop", "Stop", controller.Stop);
		Button("Delete", "Delete", controller.DeleteFile);
		Button("Share", "Share", controller.Share);
	}

	static GameObject Child(string name, GameObject parent)
	{
		GameObject child = new GameObject(name);
		if (parent != null)
		{
			child.transform.SetParent(parent.transform);
		}
		return child;
	}

	static Text Label(string name, GameObject parent = null)
	{
		return Child(name, parent).AddComponent<Text>();
	}

	/// <summary>
	/// A button with its caption as a child Text.
	/// </summary>
	static Button Button(string name, string caption, UnityAction onClick, GameObject parent = null)
	{
		GameObject button = Child(name, parent);
		Label(name, button).text = caption;
		Button component = button.AddComponent<Button>();
		if (onClick != null)
		{
			component.onClick.AddListener(onClick);
		}
		return component;
	}

	static Scrollbar Scrollbar(string name, float value, UnityAction onChange)
	{
		Scrollbar scrollbar = new GameObject(name).AddComponent<Scrollbar>();
		scrollbar.value = value;
		if (onChange != null)
		{
			scrollbar.onValueChanged.AddListener(newValue => onChange());
		}
		return scrollbar;
	}
}
