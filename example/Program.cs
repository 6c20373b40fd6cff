using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: does the engine's part. It builds the scenes and turns typed commands into touches and keys.
/// </summary>
public static class Program
{
	public const string Commands =
		"click NAME | choose OPTION | scroll NAME VALUE | touch X Y | release | escape | wait N | show";

	public static void Main()
	{
		Start();
		Console.WriteLine("Commands: " + Commands);
		string line;
		while (Engine.Running && (line = Console.ReadLine()) != null)
		{
			try
			{
				Run(line);
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("Cannot read \"" + line + "\": " + Commands);
			}
		}
	}

	/// <summary>
	/// Points BundleManager at the bundle host's replacement, registers the scenes and opens Menu_01.
	/// </summary>
	public static void Start()
	{
		BundleManager.baseBundleUrl = "file://" + Path.Combine(AppContext.BaseDirectory, "BundleHost");
		Scenes.Register();
		Engine.Begin("Menu_01");
		Engine.Frame();
	}

	/// <summary>
	/// Runs one command, then a frame, or N with wait, and more while a scene is loading.
	/// </summary>
	public static void Run(string line)
	{
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
		int frames = 1;

		switch (words[0])
		{
			case "click":
				Click(rest);
				break;
			case "choose":
				Dropdown dropdown = Object.FindObjectsOfType<Dropdown>().FirstOrDefault(d => d.options.Exists(o => o.text == rest));
				if (dropdown != null)
				{
					dropdown.value = dropdown.options.FindIndex(o => o.text == rest);
				}
				else
				{
					Console.WriteLine("No option reads " + rest);
				}
				break;
			case "scroll":
				int cut = rest.LastIndexOf(' ');
				string name = rest.Substring(0, cut);
				Scrollbar scrollbar = Object.FindObjectsOfType<Scrollbar>().FirstOrDefault(s => s.name == name);
				if (scrollbar != null)
				{
					scrollbar.value = Number(rest.Substring(cut + 1));
				}
				else
				{
					Console.WriteLine("No scrollbar is named " + name);
				}
				break;
			case "touch":
				string[] point = rest.Split(' ');
				Input.mousePosition = new Vector3(Number(point[0]) * Screen.width, Number(point[1]) * Screen.height, 0f);
				Input.SetMouseButton(0, true);
				break;
			case "release":
				Input.SetMouseButton(0, false);
				break;
			case "escape":
				Input.PressKey("escape");
				break;
			case "wait":
				frames = int.Parse(rest);
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("Commands: " + Commands);
				break;
		}

		for (int i = 0; Engine.Running && (i < frames || Engine.SceneLoading); i++)
		{
			Engine.Frame();
		}
	}

	/// <summary>
	/// Clicks the active button with that name, else the object with that name that takes pointer clicks.
	/// </summary>
	static void Click(string name)
	{
		Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
		if (button != null)
		{
			button.onClick.Invoke();
			return;
		}

		IPointerClickHandler handler = Object.FindObjectsOfType<MonoBehaviour>().OfType<IPointerClickHandler>()
			.FirstOrDefault(h => ((Component)h).name == name);
		if (handler != null)
		{
			handler.OnPointerClick(new PointerEventData());
		}
		else
		{
			Console.WriteLine("Nothing to click is named " + name);
		}
	}

	/// <summary>
	/// Each text on screen: a button's caption in brackets, any other text after its name.
	/// </summary>
	static void Show()
	{
		foreach (Text text in Object.FindObjectsOfType<Text>())
		{
			Transform parent = text.transform.parent;
			Console.WriteLine(parent != null && parent.GetComponent<Button>() != null ? "[" + text.text + "]" : text.name + ": " + text.text);
		}
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}
}
