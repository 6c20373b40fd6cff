using UnityEngine;

/// <summary>
/// Provides list access to preloaded audio. Place AudioClips here for the Sampler to use directly.
/// </summary>
public class SampleBank : MonoBehaviour
{
	public AudioClip[] Samples;

	void Start()
	{
		// Publishes the inspector clips to Global for other scenes.
		Global.DefaultSounds = Samples;
	}
}
