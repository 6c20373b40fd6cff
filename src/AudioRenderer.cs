using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Records what the audio chain plays while Rendering is set, and saves it as a 16-bit PCM .wav.
/// </summary>
public class AudioRenderer : MonoBehaviour
{
	public bool Rendering = false;
	private List<float> samples = new List<float>();
	private int channels = 2;

	/// <summary>
	/// Runs on the audio thread after the Granulator and the Compressor; keeps a copy of the samples and
	/// leaves them unchanged.
	/// </summary>
	void OnAudioFilterRead(float[] data, int channels)
	{
		if (Rendering)
		{
			lock (samples)
			{
				this.channels = channels;
				samples.AddRange(data);
			}
		}
	}

	/// <summary>
	/// Writes what was kept at AudioSettings.outputSampleRate, then starts afresh for the next render.
	/// </summary>
	public void Save(string filename)
	{
		lock (samples)
		{
			int sampleRate = AudioSettings.outputSampleRate;
			int dataLength = samples.Count * 2;

			using (BinaryWriter writer = new BinaryWriter(File.Create(filename)))
			{
				writer.Write("RIFF".ToCharArray());
				writer.Write(36 + dataLength);
				writer.Write("WAVEfmt ".ToCharArray());
				writer.Write(16);
				writer.Write((short)1); // PCM
				writer.Write((short)channels);
				writer.Write(sampleRate);
				writer.Write(sampleRate * channels * 2);
				writer.Write((short)(channels * 2));
				writer.Write((short)16);
				writer.Write("data".ToCharArray());
				writer.Write(dataLength);

				foreach (float sample in samples)
				{
					writer.Write((short)(Mathf.Clamp(sample, -1f, 1f) * 32767));
				}
			}

			Debug.Log("Saved " + samples.Count / channels + " samples to " + filename);
			samples.Clear();
		}
	}
}
