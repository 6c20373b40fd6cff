using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A granular synthesis audio plugin for Unity.
/// </summary>
public class Granulator : MonoBehaviour
{
	/// <summary>
	/// An individual grain in a stream of grains.
	/// </summary>
	private class Grain
	{
		public int LengthInSamples;
		public int FadeLengthInSamples;
		public int DelayLengthInSamples;
		private int index;
		private float[] buffer;

		public Grain(float[] newBuffer, int newFadeLengthInSamples, int newDelayLengthInSamples)
		{
			index = 0;
			LengthInSamples = newBuffer.Length;
			FadeLengthInSamples = newFadeLengthInSamples;
			DelayLengthInSamples = newDelayLengthInSamples;
			buffer = new float[LengthInSamples];
			Array.Copy(newBuffer, buffer, LengthInSamples);
		}

		public bool Finished()
		{
			// Finished only after delay plus length, so a grain keeps a list slot during its delay
			// too.
			return index >= DelayLengthInSamples + LengthInSamples;
		}

		public float NextSample()
		{
			if (Finished())
			{
				return 0f;
			}

			float toReturn = 0f;

			if (index >= DelayLengthInSamples)
			{
				var indexAfterDelay = index - DelayLengthInSamples;
				float gain = 1f;

				if (indexAfterDelay < FadeLengthInSamples)
				{
					// Fade-in ramp, e.g. fade 100: index 50 gives gain 0.5.
					gain = (float)indexAfterDelay / FadeLengthInSamples;
				}
				else if (indexAfterDelay >= LengthInSamples - FadeLengthInSamples)
				{
					// Fade-out mirrors the fade-in, reaching 1/Fade on the last sample.
					gain = (float)(LengthInSamples - indexAfterDelay) / FadeLengthInSamples;
				}

				toReturn = gain * buffer[indexAfterDelay];
			}

			index++;
			return toReturn;
		}
	}

	private List<Grain> grains;
	public Sampler sampler;
	private System.Random randomNumberGenerator;
	private float sineIndex;
	private float[] sineBuffer;

	public float Gain = 0.5f;
	public int GrainLengthInSamples = 16000; // Length (in samples) of each granule. For example, 16000 works out to 0.3628126 seconds at 44kHz.
	public int RandomnessInSamples = 12000;  // Amount of "jitter" that is added to the waveform
	public float FadeLengthRatio = 0.1f; // Ratio of fade-in and fade-out time to grain length. E.g., 0.5 is half the time fading, half the time full amplitude.

	/// <summary>
	/// Starts at Int32.MaxValue so the first audio sample spawns a grain at once.
	/// </summary>
	private int samplesSincePreviousGrainStart = Int32.MaxValue;
	private float MOUSE_X = 0.5f; // The waveform location of each grain created
	private float MOUSE_Y = 0.5f; // The size of the grain (from zero to GrainLengthInSamples)
	private float pitchMultiplier = 1f;
	private float grainIntervalMultiplier = 1f;
	private float grainRandomnessMultiplier = 1f;
	public float PitchModulation = 1f; // Sine wave factor (higher value applies vibrato, lower value produces dissonance)
	private float compressionThreshold = 0.25f; // Compressor minimum amp level
	private float compressionAmount = 1.33f; // Compression ratio. 4 to 1 is 1:4
	public int MaximumSimultaneousGrains = 32; // This can help reduce any popping that occur when the number of grains is set too high.

	void Start()
	{
		if (sampler == null)
		{
			Sampler foundSampler = GetComponent<Sampler>();

			if (foundSampler != null)
			{
				sampler = foundSampler;
			}
		}

		grains = new List<Grain>();
		randomNumberGenerator = new System.Random();
		InitializeSineBuffer();
	}

	public void SetMouse(float x, float y) // Normally, these would be between 0.0 and 1.0
	{
		MOUSE_X = x;
		MOUSE_Y = y;
	}

	public void SetPitchIntervalRandomness(float pitch, float interval, float randomness)
	{
		// Pitch slider 0..1 maps to about 0.0001..1.02; the 0.01 keeps it above zero.
		pitchMultiplier = Mathf.Pow (pitch + 0.01f, 2f);
		// Interval never reaches zero, e.g. slider 0.5 gives 0.26.
		grainIntervalMultiplier = 0.01f + Mathf.Pow (interval, 2f);
		// Cubing keeps randomness small across most of the slider, e.g. 0.5 gives 0.125.
		grainRandomnessMultiplier = Mathf.Pow (randomness, 3f);
	}

	/// <summary>
	/// Runs on the audio thread; grains and sineBuffer stay null until Start, so earlier calls
	/// output nothing.
	/// </summary>
	void OnAudioFilterRead(float[] data, int channels)
	{
		if (grains == null || sineBuffer == null)
		{
			return;
		}

		// Random values are drawn once per buffer, so every grain spawned in one callback shares
		// the same jitter and pitch step.
		float grainInterval = 0.5f * (GrainLengthInSamples * grainIntervalMultiplier);
		float randomGrainHit = (randomNumberGenerator != null) ? grainRandomnessMultiplier * (float)randomNumberGenerator.NextDouble ()  : 0f;
		float grainRandomOffset = RandomnessInSamples * randomGrainHit;
		float randomPitchHit = randomNumberGenerator.NextDouble () < grainRandomnessMultiplier ? (float)randomNumberGenerator.NextDouble () * PitchModulation : PitchModulation * pitchMultiplier ;
		// The extra 10 samples keep the wait above zero when interval and randomness are tiny.
		float waitTimeInSamples = 10f + (grainInterval + grainRandomOffset);

		for (int i = 0; i < data.Length; i++)
		{
			// Wraps the sine phase to 0 once the next step would pass the table end.
			sineIndex = Mathf.RoundToInt(sineIndex + randomPitchHit) < sineBuffer.Length ? sineIndex + randomPitchHit : 0;

			// While not reached MaximumSimultaneousGrains and while currentSample is not equal or greater than grainInterval, add a new grain to the grains list
			if (grains.Count < MaximumSimultaneousGrains && samplesSincePreviousGrainStart >= waitTimeInSamples)
			{
				float gain = sineBuffer[Mathf.FloorToInt (sineIndex)];
				gain *= pitchMultiplier * 0.5f;
				// Sine-modulated gain plus a per-channel base, e.g. stereo adds 0.5.
				gain += (1f/ channels);

				// Size follows MOUSE_Y to the power 1.5, e.g. Y 0.5 and 16000 give 5657, plus half
				// the random offset.
				int grainLength = Mathf.RoundToInt (Mathf.Pow(MOUSE_Y, 1.5f) * GrainLengthInSamples) + Mathf.RoundToInt (grainRandomOffset * 0.5f);
				float offsetDirection = randomNumberGenerator.NextDouble () < 0.5 ? -1f : 1f;

				float limitedMouseX = MOUSE_X + randomGrainHit * 0.1f * offsetDirection;

				// Kept just below 1 so the percentage read stays inside the sample.
				if (limitedMouseX > 0.9999f) {
					limitedMouseX = 0.9999f;
				} else if (limitedMouseX < 0) {
					limitedMouseX = 0;
				}

				float[] grainSamples = sampler.GetSamplesByPercent(limitedMouseX, grainLength, gain);

				if (grainSamples != null)
				{
					// The delay equals the spawn wait minus 10, so the grain starts sounding later
					// still.
					grains.Add(new Grain(grainSamples, Mathf.FloorToInt(FadeLengthRatio * grainLength), (int)Mathf.Abs (grainInterval + grainRandomOffset)));
				}

				samplesSincePreviousGrainStart = 0;
			}
			else
			{
				samplesSincePreviousGrainStart++;
			}

			float currentPartValue = 0f;

			foreach (var grain in grains)
			{
				currentPartValue += grain.NextSample();
			}

			// Apply gain, compression, and clip to data
			data[i] = currentPartValue * Gain;
			// Two stages: above 0.4 slope 1/1.5, then above 0.8 slope 1/2, before the hard clip at
			// 0.99.
			data[i] = compress (data[i], 0.4f, 1.5f);
			data[i] = compress (data[i], 0.8f, 2f);

			if (data[i] > 0.99f) {
				data[i] = 0.99f;
			} else if (data[i] < -0.99f) {
				data[i] = -0.99f;
			}
		}

		// i-- after removal keeps the next grain from being skipped.
		for (int i = 0; i < grains.Count; i++)
		{
			if (grains[i].Finished())
			{
				grains.Remove(grains[i]);
				i--;
			}
		}
	}

	private float compress(float input, float compressionThreshold, float compressionAmount) 
	{

		float newOut = input;

		//create a limited output based on compressionThreshold (0 to 1 float)
		if (input > compressionThreshold) {
			// Above the threshold the excess is divided, e.g. threshold 0.4, amount 2: 1.0 becomes
			// 0.7.
			newOut = compressionThreshold + (input - compressionThreshold) / compressionAmount;
		} else if (input < -1f * compressionThreshold) {
			newOut = -1f * compressionThreshold + (input + compressionThreshold) / compressionAmount;
		} 

		return newOut;
	}

	private void InitializeSineBuffer()
	{
		// One full sine cycle over 44100 entries.
		sineBuffer = new float[44100];
		float radiansPerEntry = 2 * (float)Math.PI / sineBuffer.Length;

		for(int i = 0; i < sineBuffer.Length; i++)
		{
			sineBuffer[i] = Mathf.Sin(i * radiansPerEntry);
		}

		sineIndex = 0f;
	}
}
