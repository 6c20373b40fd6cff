// Stand-in for the game engine (UnityEngine): audio clips and sources, file loads, bundles. Not the engine:
// there is no sound device and no network. WWW reads file:// addresses, and a bundle is a zip archive.
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

	public static class AudioSettings
	{
		public static int outputSampleRate { get { return 44100; } }
	}

	/// <summary>
	/// Interleaved samples; samples counts sample frames, one per channel each.
	/// </summary>
	public sealed class AudioClip : Object
	{
		private float[] data = new float[0];

		public int samples { get { return data.Length / channels; } }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; }
		public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Loaded;

		/// <summary>
		/// A clip of silence, to be filled by SetData.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
		}

		public bool SetData(float[] source, int offsetSamples)
		{
			int offset = offsetSamples * channels;
			Array.Copy(source, 0, data, offset, Math.Min(source.Length, data.Length - offset));
			return true;
		}

		/// <summary>
		/// Fills target from offsetSamples on, as far as both reach.
		/// </summary>
		public bool GetData(float[] target, int offsetSamples)
		{
			if (loadState != AudioDataLoadState.Loaded)
			{
				return false;
			}
			int offset = offsetSamples * channels;
			Array.Copy(data, offset, target, 0, Math.Min(target.Length, data.Length - offset));
			return true;
		}

		internal float Sample(int frame, int channel)
		{
			return data[frame * channels + Math.Min(channel, channels - 1)];
		}

		/// <summary>
		/// Decodes a RIFF .wav: PCM of 8, 16, 24 or 32 bits, or 32-bit float. Anything else gives a clip
		/// whose loadState is Failed.
		/// </summary>
		internal static AudioClip FromWav(string name, byte[] bytes)
		{
			try
			{
				if (Encoding.ASCII.GetString(bytes, 0, 4) == "RIFF" && Encoding.ASCII.GetString(bytes, 8, 4) == "WAVE")
				{
					int format = 0, channels = 0, rate = 0, width = 0;
					for (int pos = 12; pos + 8 <= bytes.Length; )
					{
						string chunk = Encoding.ASCII.GetString(bytes, pos, 4);
						int size = BitConverter.ToInt32(bytes, pos + 4);
						pos += 8;
						if (chunk == "fmt ")
						{
							format = BitConverter.ToUInt16(bytes, pos);
							channels = BitConverter.ToUInt16(bytes, pos + 2);
							rate = BitConverter.ToInt32(bytes, pos + 4);
							width = BitConverter.ToUInt16(bytes, pos + 14) / 8;
						}
						else if (chunk == "data" && channels > 0 && width > 0 && (format == 1 || (format == 3 && width == 4)))
						{
							int count = Math.Min(size, bytes.Length - pos) / width;
							float[] data = new float[count - count % channels];
							for (int i = 0; i < data.Length; i++)
							{
								data[i] = DecodeSample(bytes, pos + i * width, width, format == 3);
							}
							return new AudioClip { name = name, channels = channels, frequency = rate, data = data };
						}
						pos += size + (size & 1);
					}
				}
			}
			catch (ArgumentException)
			{
			}
			return new AudioClip { name = name, loadState = AudioDataLoadState.Failed };
		}

		private static float DecodeSample(byte[] bytes, int at, int width, bool isFloat)
		{
			if (isFloat)
			{
				return BitConverter.ToSingle(bytes, at);
			}
			if (width == 1)
			{
				return (bytes[at] - 128) / 128f;
			}
			int value = 0;
			for (int k = 0; k < width; k++)
			{
				value |= bytes[at + k] << (8 * k + 32 - 8 * width);
			}
			return value / 2147483648f;
		}
	}

	/// <summary>
	/// Plays its clip into one stereo buffer a frame, which the frame loop hands to OnAudioFilterRead of each
	/// component on its GameObject. What comes out goes nowhere.
	/// </summary>
	public class AudioSource : Component
	{
		private int position;

		public AudioClip clip;
		public bool loop;
		public float pitch = 1f;
		public float spatialBlend;
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			position = 0;
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		internal float[] NextBuffer(int frames)
		{
			float[] buffer = new float[frames * 2];
			for (int i = 0; i < frames && isPlaying; i++)
			{
				if (position >= clip.samples)
				{
					position = 0;
					if (!loop || clip.samples == 0)
					{
						isPlaying = false;
						break;
					}
				}
				buffer[2 * i] = clip.Sample(position, 0);
				buffer[2 * i + 1] = clip.Sample(position, 1);
				position++;
			}
			return buffer;
		}
	}

	/// <summary>
	/// A load from an address: file:// is read from disk at once; any other address fails, as there is no
	/// network here.
	/// </summary>
	public class WWW : IEnumerator
	{
		private readonly string url;
		private readonly byte[] bytes;
		private AssetBundle bundle;

		public string error { get; private set; }
		public bool isDone { get { return true; } }

		public WWW(string url)
		{
			this.url = url;
			if (!url.StartsWith("file://"))
			{
				error = "Cannot reach " + url + ": there is no network";
				return;
			}
			try
			{
				bytes = File.ReadAllBytes(url.Substring("file://".Length));
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				error = e.Message;
			}
		}

		/// <summary>
		/// The version is not kept: there is no cache, every load reads the address again.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public AudioClip GetAudioClip(bool threeD)
		{
			return AudioClip.FromWav(Path.GetFileNameWithoutExtension(url), bytes ?? new byte[0]);
		}

		public AssetBundle assetBundle
		{
			get { return bundle ?? (bundle = error == null ? AssetBundle.Open(bytes) : null); }
		}

		public object Current { get { return null; } }
		public bool MoveNext() { return !isDone; }
		public void Reset() { }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }

		public TextAsset(string text)
		{
			this.text = text;
		}
	}

	public class AssetBundleManifest : Object
	{
	}

	public class AssetBundleRequest
	{
		public bool isDone { get { return true; } }
		public Object asset { get; internal set; }
	}

	/// <summary>
	/// A zip archive with one entry an asset: an entry is found by its name, with or without extension.
	/// </summary>
	public sealed class AssetBundle : Object
	{
		private ZipArchive archive;

		/// <summary>
		/// Null when the bytes are not a zip archive.
		/// </summary>
		internal static AssetBundle Open(byte[] bytes)
		{
			try
			{
				return new AssetBundle { archive = new ZipArchive(new MemoryStream(bytes)) };
			}
			catch (InvalidDataException)
			{
				return null;
			}
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return LoadAsset(name, typeof(T)) as T;
		}

		/// <summary>
		/// An AudioClip is decoded from a .wav entry, a TextAsset read as UTF-8 text.
		/// </summary>
		public Object LoadAsset(string name, Type type)
		{
			ZipArchiveEntry entry = archive.Entries.FirstOrDefault(e => e.FullName == name || Path.GetFileNameWithoutExtension(e.FullName) == name);
			if (entry == null)
			{
				return null;
			}
			MemoryStream content = new MemoryStream();
			using (Stream stream = entry.Open())
			{
				stream.CopyTo(content);
			}
			if (type == typeof(AudioClip))
			{
				return AudioClip.FromWav(name, content.ToArray());
			}
			if (type == typeof(TextAsset))
			{
				return new TextAsset(Encoding.UTF8.GetString(content.ToArray())) { name = name };
			}
			return type == typeof(AssetBundleManifest) ? new AssetBundleManifest { name = name } : null;
		}

		/// <summary>
		/// Loads at once; the request is done when it is returned.
		/// </summary>
		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			return new AssetBundleRequest { asset = LoadAsset(name, type) };
		}
	}
}
