/*
 * Tests of the parts the jobs rest on: the compressor's curves, the bundle operations with their
 * waiting and failing downloads, the Sampler's window rules, and the file browser's filtering,
 * picks and kept settings. Each test builds only the objects it needs on top of Program.Start,
 * then advances the program with Run or steps an enumerator by hand. BundleLoader is a helper
 * behaviour that, once the frame loop starts it, queues a clip load and then a manifest load on
 * AssetBundleManager, and keeps the clip.
 */
using System.Collections;
using System.IO;
using System.Linq;
using AssetBundles;
using DorleRen.FileBrowser;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Start;

/// <summary>
/// Loads a clip, then the manifest, through the AssetBundles operations, as a caller would.
/// </summary>
public class BundleLoader : MonoBehaviour
{
	public AudioClip Clip;

	void Start()
	{
		StartCoroutine(Load());
	}

	IEnumerator Load()
	{
		AssetBundleLoadAssetOperationFull clip = AssetBundleManager.AddOperation(new AssetBundleLoadAssetOperationFull("bundle02", "Blank02b", typeof(AudioClip)));
		yield return clip;
		// The asset is read only after the yielded operation has run to its end.
		Clip = clip.GetAsset<AudioClip>();
		yield return AssetBundleManager.AddOperation(new AssetBundleLoadManifestOperation("bundle01", "AssetBundleManifest", typeof(AssetBundleManifest)));
	}
}

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class PartTests
{
	public PartTests()
	{
		Program.Start();
	}

	[Theory]
	[InlineData(Compressor.Type.FIXED, 0.5f + 0.3f / 1.5f)]
	[InlineData(Compressor.Type.LINEAR, 0.5f + 0.3f / 1.8f)]
	[InlineData(Compressor.Type.QUADRATIC, 0.5f + 0.3f * 0.3f)]
	public void CompressorCurveBendsOnlySamplesBeyondItsThreshold(Compressor.Type curve, float bent)
	{
		GameObject chain = new GameObject("Chain");
		AudioSource source = chain.AddComponent<AudioSource>();
		source.clip = AudioClip.Create("steps", 3, 1, 44100, false);
		source.clip.SetData(new[] { 0.8f, -0.8f, 0.2f }, 0);
		chain.AddComponent<Compressor>().CompressionFunction = curve;
		Probe probe = chain.AddComponent<Probe>();
		source.Play();
		Run("wait 1");

		// For an input of 0.8, FIXED gives 0.7, LINEAR about 0.667 and QUADRATIC 0.59; -0.8 gives
		// the same values negated, and 0.2 passes unchanged. Each mono sample is expected twice in
		// a row, once per output channel.
		float[] expected = { bent, bent, -bent, -bent, 0.2f, 0.2f };
		for (int i = 0; i < expected.Length; i++)
		{
			Assert.Equal(expected[i], probe.Samples[i], 0.0001f);
		}
	}

	[Fact]
	public void BundleOperationsWaitForTheDownloadThenGiveTheClipAndTheManifest()
	{
		// Without an AssetBundleManager and with bundle03 never loaded, the operation asks to keep
		// running, is not done, and has no asset.
		AssetBundleLoadAssetOperationFull waiting = new AssetBundleLoadAssetOperationFull("bundle03", "Blank03a", typeof(AudioClip));
		Assert.True(waiting.Update());
		Assert.False(waiting.IsDone());
		Assert.Null(waiting.GetAsset<AudioClip>());

		GameObject bundles = new GameObject("Bundles");
		bundles.AddComponent<AssetBundleManager>();
		BundleLoader loader = bundles.AddComponent<BundleLoader>();
		Run("wait 5");
		Assert.Equal("Blank02b", loader.Clip.name);
		Assert.Equal(22050, loader.Clip.samples);
		Assert.Equal("AssetBundleManifest", AssetBundleManager.AssetBundleManifestObject.name);
	}

	[Fact]
	public void BundleDownloadThatFailsStoresNothingAndStillCallsBack()
	{
		string host = BundleManager.baseBundleUrl;
		BundleManager.baseBundleUrl = "file://" + Path.Combine(Application.persistentDataPath, "no-host");
		bool calledBack = false;
		IEnumerator download = BundleManager.DownloadBundle("bundle09", () => calledBack = true);
		// The download is drained by hand, outside the frame loop, and it still has to run the
		// callback.
		while (download.MoveNext())
		{
		}
		// The host is restored before the asserts, so a failing check cannot leave the bad URL for
		// later tests.
		BundleManager.baseBundleUrl = host;
		Assert.True(calledBack);
		Assert.False(BundleManager.BundleLoaded("bundle09"));
	}

	[Fact]
	public void SamplerRaisesShortRequestsCapsLongOnesAndKeepsTheWindowInsideTheData()
	{
		GameObject holder = new GameObject("Holder");
		holder.AddComponent<AudioSource>().playOnAwake = false;
		Sampler sampler = holder.AddComponent<Sampler>();
		Assert.Null(sampler.GetSamples(0, 100));

		AudioClip ramp = AudioClip.Create("ramp", 1000, 1, 44100, false);
		// Each sample equals its index, so the returned values show where the window starts.
		ramp.SetData(Enumerable.Range(0, 1000).Select(i => (float)i).ToArray(), 0);
		sampler.SetSound(ramp);
		// A request for 10 is raised to 100, and one for 5000 is capped at the clip's 1000
		// samples.
		Assert.Equal(100, sampler.GetSamples(0, 10).Length);
		Assert.Equal(1000, sampler.GetSamples(0, 5000).Length);
		// A window of 100 starting at 950 would run past 1000, so it is moved back to start at
		// 900.
		Assert.Equal(900f, sampler.GetSamples(950, 100)[0]);
		// Half of 1000 gives 500 as the start, and the next value is 502, two indices on, matching
		// the third argument.
		Assert.Equal(new[] { 500f, 502f }, sampler.GetSamplesByPercent(0.5f, 100, 2f).Take(2));
	}

	[Fact]
	public void BrowserHidesHiddenFilesAddsEachPickUnlessRestrictedAndKeepsItsSettings()
	{
		string folder = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "several")).FullName;
		string first = WriteWav(Path.Combine(folder, "a.wav"), new float[100]);
		string second = WriteWav(Path.Combine(folder, "b.wav"), new float[100]);
		WriteWav(Path.Combine(folder, ".hidden.wav"), new float[100]);

		Run("click Select", "wait 1");
		SkywardFileBrowser browser = Find<SkywardFileBrowser>();
		browser.Settings.ShowHiddenFiles = false;
		browser.Settings.RestrictOutputToOneFile = false;
		string[] output = null;
		browser.OpenFile(folder, paths => output = paths, () => { }, new[] { "wav" });
		Run("wait 1");
		Assert.DoesNotContain(Object.FindObjectsOfType<Button>(), button => button.name == ".hidden.wav");
		Run("click a.wav", "click b.wav", "click Open");
		// Both picks come back in the order they were clicked, since the output is not restricted
		// to one file.
		Assert.Equal(new[] { first, second }, output);

		// The browser found after leaving and reopening Select must still have ShowHiddenFiles set
		// to false.
		Run("escape", "click Select", "wait 1");
		Assert.False(Find<SkywardFileBrowser>().Settings.ShowHiddenFiles);
	}
}
