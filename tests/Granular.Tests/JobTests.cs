/*
 * End-to-end tests that each drive the whole program with text commands through Run, then check
 * labels, the controllers present, the chosen file and the audio played or saved. Files a test
 * needs are written into the temporary persistentDataPath before the commands that list them. That
 * folder is shared by every test in the run, so a test that relies on a file's place in a list
 * either computes it with ScrollTo or empties the folder first. Assertions read the scene through
 * FindObjectsOfType, which in this engine sees only components on active objects.
 */
using System;
using System.IO;
using System.Linq;
using DorleRen.FileBrowser;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Start;

/// <summary>
/// One test a job, each through the scenes as the start builds them, from Menu_01.
/// </summary>
public class JobTests
{
	/// <summary>
	/// xUnit builds a new instance for every test, so Program.Start runs again before each one.
	/// </summary>
	public JobTests()
	{
		Program.Start();
	}

	/// <summary>
	/// First throws when no active Text has that name, so a missing or hidden label fails the test
	/// instead of giving null.
	/// </summary>
	static Text Label(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<Text>().First(text => text.name == name);
	}

	[Fact]
	public void MenuShowsTheSoundFolderDownloadsBothBundlesAndOpensEachScene()
	{
		Run("wait 1");
		Assert.Equal("Put .wav files only in " + Application.persistentDataPath, Label("lblPath").text);
		Assert.True(BundleManager.BundleLoaded("bundle01") && BundleManager.BundleLoaded("bundle02"));

		Run("click Select");
		Assert.NotNull(Find<SelectController>());
		Run("escape", "click Help");
		Assert.NotNull(Find<HelpController>());
		Run("escape", "click Renders");
		Assert.NotNull(Find<RendersController>());
		Run("escape");
		Assert.NotNull(Find<MenuController>());
		// Escape on the menu itself ends the run, which Engine.Running then reports.
		Run("escape");
		Assert.False(Engine.Running);
	}

	[Fact]
	public void HelpListsTheInputAndOutputFoldersAndEscapeReturnsToTheMenu()
	{
		Run("click Help");
		Assert.Contains(Application.persistentDataPath + "\n" + Global.SD_CARD_PATH, Label("HelpText").text);
		Assert.Contains("<b>Output</b>\n" + Global.RENDER_PATH, Label("HelpText").text);
		Run("escape");
		Assert.NotNull(Find<MenuController>());
	}

	[Fact]
	public void PresetPickedByTheScrollbarIsNamedAndLoadedIntoPlay()
	{
		Run("click Select", "choose Preset", "scroll scrlSelectedFile 0.5");
		Assert.Equal("Blank Preset 2", Label("lblSelectedFile").text);
		Run("click Play");
		Assert.Equal("Blank Preset 2", Find<AudioSource>().clip.name);
		Assert.True(Find<AudioSource>().isPlaying);
	}

	[Fact]
	public void BundleClipIsListedPickedAndLoadedIntoPlay()
	{
		Run("click Select", "choose Bundle", "scroll scrlSelectedFile 1");
		string[] bundled = BundleManager.GetAllBundledFiles();
		Assert.Contains("Blank02a", bundled);
		Assert.Equal(bundled.Last(), Label("lblSelectedFile").text);
		Run("click Play");
		Assert.Equal(bundled.Last(), Find<AudioSource>().clip.name);
		Assert.Equal(22050, Find<AudioSource>().clip.samples);
	}

	[Fact]
	public void UserFolderWavIsListedAndPicked()
	{
		string path = WriteWav(Path.Combine(Application.persistentDataPath, "user.wav"), new float[100]);
		// ScrollTo aims at the middle of the file's slot: with three files and user.wav second, it
		// gives (1 + 0.5) / 3 = 0.5.
		Run("click Select", "choose User Folder", ScrollTo(Application.persistentDataPath, "user.wav"));
		Assert.Equal("user.wav", Label("lblSelectedFile").text);
		Assert.Equal(path, Global.FILENAME);
	}

	[Fact]
	public void BrowseGoesToAFolderAndPicksItsWavAndCancelLeavesTheChoice()
	{
		string folder = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "browse")).FullName;
		string picked = WriteWav(Path.Combine(folder, "picked.wav"), new float[100]);
		WriteWav(Path.Combine(folder, "other.wav"), new float[100]);
		File.WriteAllText(Path.Combine(folder, "notes.txt"), "not a sound");

		Run("click Select", "choose Browse", "click btnBrowse");
		Assert.Equal("/", Label("PathLabel").text);
		// The absolute path is split on '/', and the empty part before the leading slash is
		// skipped. Each folder is then clicked as "name/", starting from the "/" checked above;
		// for /tmp/x/browse that is "tmp/", "x/", "browse/".
		Run(folder.Split('/').Skip(1).Select(part => "click " + part + "/").ToArray());
		Assert.Equal(folder, Label("PathLabel").text);
		// Buttons carry file names, so no button named notes.txt means the text file was not
		// listed.
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Button>(), button => button.name == "notes.txt");
		Run("click picked.wav", "click Open");
		Assert.Equal(picked, Label("lblSelectedFile").text);
		Assert.Equal(picked, Global.FILENAME);
		Assert.Null(Find<SfbWindow>());

		Run("click btnBrowse");
		Run(folder.Split('/').Skip(1).Select(part => "click " + part + "/").ToArray());
		// Up moves PathLabel to the parent, so "click browse/" below re-enters the folder before
		// other.wav is picked and then cancelled.
		Run("click Up");
		Assert.Equal(Path.GetDirectoryName(folder), Label("PathLabel").text);
		Run("click browse/", "click other.wav", "click Cancel");
		// The window is reopened and closed through its overlay; neither this close nor Cancel may
		// change the label or Global.FILENAME from picked.
		Run("click btnBrowse", "wait 1", "click Overlay");
		Assert.Null(Find<SfbWindow>());
		Assert.Equal(picked, Label("lblSelectedFile").text);
		Assert.Equal(picked, Global.FILENAME);
	}

	[Fact]
	public void PlayShowsTheWaveformAndATouchMakesTheGranulatorSound()
	{
		WriteLoudThenQuiet(Path.Combine(Application.persistentDataPath, "loud.wav"));
		Run("click Select", "choose User Folder", ScrollTo(Application.persistentDataPath, "loud.wav"), "click Play");

		Texture2D waveform = Find<GameController>().background.overrideSprite.texture;
		Color waveColor = Find<AudioTexture>().ForegroundColor;
		// The first quarter of loud.wav reaches 0.8, so near the top at x = width / 8 the pixel
		// has the wave colour. At x = 3 / 4 width the quiet part (0.01) reaches only the middle
		// row.
		Assert.Equal(waveColor, waveform.GetPixel(Screen.width / 8, Screen.height * 7 / 8));
		Assert.NotEqual(waveColor, waveform.GetPixel(Screen.width * 3 / 4, Screen.height * 7 / 8));
		Assert.Equal(waveColor, waveform.GetPixel(Screen.width * 3 / 4, Screen.height / 2));

		Run("scroll scrollGrainPitch 0.7", "scroll scrollGrainInterval 0.3", "scroll scrollGrainRandomness 0");
		// The probe is appended after the Granulator's components. Its samples give a quiet peak
		// without a touch and a loud one after the touch at 0.1, 0.9.
		Probe probe = Find<Granulator>().gameObject.AddComponent<Probe>();
		Run("wait 10");
		float quiet = probe.Samples.Max(Mathf.Abs);
		probe.Samples.Clear();
		Run("touch 0.1 0.9", "wait 10");
		Assert.True(probe.Samples.Max(Mathf.Abs) > 0.3f && quiet < 0.1f, "quiet " + quiet + ", touched " + probe.Samples.Max(Mathf.Abs));

		string broken = Path.Combine(Application.persistentDataPath, "broken.wav");
		File.WriteAllText(broken, "not a sound");
		// The failed load shows only as a logged line, so console output is captured around these
		// commands and restored before the check.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		Run("escape", "choose User Folder", ScrollTo(Application.persistentDataPath, "broken.wav"), "click Play", "wait 2");
		Console.SetOut(console);
		Assert.Contains("Failed to load audio from " + broken, log.ToString());
	}

	[Fact]
	public void RenderSavesWhatTheGranulatorMadeAndRendersListsIt()
	{
		WriteLoudThenQuiet(Path.Combine(Application.persistentDataPath, "render-source.wav"));
		Run("click Select", "choose User Folder", ScrollTo(Application.persistentDataPath, "render-source.wav"), "click Play", "touch 0.1 0.9", "wait 2");
		// Recording starts just before the render does, so the saved file must hold exactly as
		// many samples as the probe, each equal to 0.0001.
		Probe probe = Find<Granulator>().gameObject.AddComponent<Probe>();

		Run("click RenderButton");
		Assert.Equal("Stop\nand\nSave", Label("RenderButton").text);
		Run("wait 5", "release", "click RenderButton");

		Assert.NotNull(Find<RendersController>());
		// The newest file is taken as this render, since other tests also write into the render
		// folder.
		FileInfo render = new DirectoryInfo(Global.RENDER_PATH).GetFiles().OrderBy(file => file.LastWriteTime).Last();
		AudioClip clip = new WWW("file://" + render.FullName).GetAudioClip(false);
		float[] saved = new float[clip.samples * clip.channels];
		clip.GetData(saved, 0);
		Assert.Equal(probe.Samples.Count, saved.Length);
		Assert.All(probe.Samples.Zip(saved), pair => Assert.Equal(pair.First, pair.Second, 0.0001f));
		Assert.True(saved.Max(Mathf.Abs) > 0.3f);

		// After saving, the scene is the renders list, and scrolling it to the new file must
		// select that file.
		Run(ScrollTo(Global.RENDER_PATH, render.Name));
		Assert.Equal(render.Name, Label("lblSelectedFile").text);
	}

	[Fact]
	public void RendersPlaysStopsSharesAndDeletesARender()
	{
		// The render folder is emptied so the test file is its only entry; scroll 1 then selects
		// it, and deleting it leaves "No audio files found."
		Directory.CreateDirectory(Global.RENDER_PATH);
		Array.ForEach(Directory.GetFiles(Global.RENDER_PATH), File.Delete);
		string path = WriteLoudThenQuiet(Path.Combine(Global.RENDER_PATH, "Granular_test.wav"));

		Run("click Renders", "scroll scrlSelectedFile 1");
		Assert.Equal("Granular_test.wav", Label("lblSelectedFile").text);
		Run("click Play");
		Assert.True(Find<AudioSource>().isPlaying);
		Run("click Stop");
		Assert.False(Find<AudioSource>().isPlaying);

		Run("click Share");
		// AndroidJavaObject.Recorded holds the Java calls as text, and the last one must start the
		// share intent for this file.
		string started = AndroidJavaObject.Recorded.Last();
		Assert.Contains("startActivity(new android.content.Intent()", started);
		Assert.Contains("setType(\"*/*\")", started);
		Assert.Contains("android.net.Uri.parse(\"file://" + path + "\")", started);

		Run("click Delete");
		Assert.False(File.Exists(path));
		Assert.Equal("No audio files found.", Label("lblSelectedFile").text);
	}
}
