using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the start as a user would, on a temporary persistentDataPath.
/// </summary>
static class Start
{
	[ModuleInitializer]
	internal static void UseTemporaryData()
	{
		Application.persistentDataPath = Directory.CreateTempSubdirectory("granular").FullName;
	}

	public static void Run(params string[] lines)
	{
		Array.ForEach(lines, Program.Run);
	}

	public static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>
	/// The command that scrolls a file list to the file, in the order that the folder lists its files.
	/// </summary>
	public static string ScrollTo(string folder, string name)
	{
		FileInfo[] files = new DirectoryInfo(folder).GetFiles();
		int index = Array.FindIndex(files, file => file.Name == name);
		return "scroll scrlSelectedFile " + ((index + 0.5f) / files.Length).ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A mono 16-bit .wav at 44100 Hz.
	/// </summary>
	public static string WriteWav(string path, float[] samples)
	{
		using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
		{
			writer.Write("RIFF".ToCharArray());
			writer.Write(36 + samples.Length * 2);
			writer.Write("WAVEfmt ".ToCharArray());
			// Chunk size 16; PCM, one channel; 44100 Hz; bytes a second; 2 bytes a sample frame, 16 bits.
			foreach (int field in new[] { 16, 1 | 1 << 16, 44100, 88200, 2 | 16 << 16 })
			{
				writer.Write(field);
			}
			writer.Write("data".ToCharArray());
			writer.Write(samples.Length * 2);
			Array.ForEach(samples, sample => writer.Write((short)(sample * 32767)));
		}
		return path;
	}

	/// <summary>
	/// One second: a loud tone over the first quarter, a quiet one after.
	/// </summary>
	public static string WriteLoudThenQuiet(string path)
	{
		float[] samples = new float[44100];
		for (int i = 0; i < samples.Length; i++)
		{
			samples[i] = (i < samples.Length / 4 ? 0.8f : 0.01f) * (float)Math.Sin(i * 0.05);
		}
		return WriteWav(path, samples);
	}
}

/// <summary>
/// Keeps what reaches it, last in an audio chain.
/// </summary>
public class Probe : MonoBehaviour
{
	public List<float> Samples = new List<float>();

	void OnAudioFilterRead(float[] data, int channels)
	{
		Samples.AddRange(data);
	}
}
