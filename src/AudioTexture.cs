using UnityEngine;

/// <summary>
/// This class will generate a waveform texture preview from an AudioClip.
/// </summary>
public class AudioTexture : MonoBehaviour {

	/// <summary>
	/// The sampler containing the audio data.
	/// </summary>
	public Sampler sampler;

	/// <summary>
	/// The color of the waveform background.
	/// </summary>
	public Color BackgroundColor = Color.black;

	/// <summary>
	/// The color of the waveform.
	/// </summary>
	public Color ForegroundColor = Color.green;

	/// <summary>
	/// On initialization.
	/// </summary>
	void Start() {
		// Falls back to a Sampler on the same GameObject when none is assigned.
		if (sampler == null) {
			Sampler s = this.GetComponent<Sampler> ();
			if (s != null) {
				this.sampler = s;
			}
		}
	}

	/// <summary>
	/// Generates a texture image of the waveform.
	/// </summary>
	/// <returns>A Texture2D image of audio clip.</returns>
	public Texture2D GenerateTexture() {
		if (this.sampler != null) {
			// Get audio data from sampler
			float[] data = this.sampler.GetAllSamples ();

			// Generate texture from audio data
			if (data != null) {
				return GenerateTexture (data);
			} else {
				return null;
			}
		} else {
			return null;
		}
	}

	/// <summary>
	/// Generates a texture given the audio data.
	/// </summary>
	/// <returns>The audio clip a Texture2D image.</returns>
	/// <param name="data">The audio data.</param>
	/// <param name="apply">If corrections are applied.</param>
	public Texture2D GenerateTexture(float[] data, bool apply = true) {
		Debug.Log ("Generating texture from audio clip...");

		// Callers must pass non-null data. With empty data, samplesPerPixel is 0, every column gets
		// amplitude 0 and draws a single middle row.
		float sampleCount = data.Length;
		// For example, 44100 samples on a 1000-pixel-wide screen gives 44.1 samples per column.
		float samplesPerPixel = sampleCount / Screen.width;

		// Initialize texture
		Texture2D texture2D = new Texture2D (Screen.width, Screen.height);

		// Calculations 
		for (int x = 0; x < Screen.width; x++) {
			// Determine pixel amplitude
			float amplitude = 0.0f;
			// Each column takes the peak absolute sample in its slice. The Length check keeps the
			// rounded start and the last slice inside the array.
			for (int sample = Mathf.RoundToInt(x*samplesPerPixel); 
				sample < (x+1)*samplesPerPixel && sample < data.Length; 
				sample++) {
				if (Mathf.Abs(data[sample]) > amplitude) {
					amplitude = Mathf.Abs(data[sample]);
				}
			}

			// Determine where start of line is
			int start = Mathf.RoundToInt((1.0f - amplitude) * (Screen.height * 0.5f));
			// Amplitude 0.5 on a 400-pixel-high screen gives start 100 and end 300, a band centred
			// vertically.
			int end = Mathf.RoundToInt((Screen.height * 0.5f) + (Screen.height * 0.5f) * amplitude);

			// Draw blocks in vertical line from bottom to top
			for (int y = 0; y < Screen.height; y++) {
				if (y < start || y > end) { 
					texture2D.SetPixel (x, y, BackgroundColor);
				} else {
					texture2D.SetPixel (x, y, ForegroundColor);
				}
			}
		}

		texture2D.Apply();

		return texture2D;
	}
}
