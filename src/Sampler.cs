/*
 * Holds one audio clip on this object's AudioSource and serves slices of its raw samples,
 * optionally resampled at a rate. Either SetSound overload sets the clip: one takes a clip already
 * in memory, and the other is a coroutine that loads a file path. Both copy the clip's samples
 * into the shared data array, run an optional callback, and auto-play when the source has
 * playOnAwake set. GetAllSamples and GetSamplesByPercent both route through GetSamples, which
 * clamps length and start against that array and returns null when there is nothing to read. Play
 * and Stop drive the same AudioSource.
 */
using System.Collections;
using UnityEngine;

public class Sampler : MonoBehaviour
{
    AudioClip audioClip;
    AudioSource audioSource;
    /// <summary>
    /// Copy of the current clip's samples as read by AudioClip.GetData; every sample query reads
    /// from this array, not from the clip.
    /// </summary>
    float[] data;

    void Start()
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        // An empty array rather than null lets GetAllSamples read data.Length before any clip is
        // set; GetSamples then returns null for it.
        if (data == null)
        {
            data = new float[0];
        }
    }

    public void Play()
    {
        Debug.Log("Playing sound...");

        // Play only starts an idle source whose clip has finished loading; calling it while
        // already playing logs an error instead of restarting.
        if (audioSource != null && audioClip != null && !audioSource.isPlaying && audioClip.loadState == AudioDataLoadState.Loaded)
        {
            audioSource.Play();
        }
        else
        {
            Debug.LogError("Unable to call Play on AudioSource!");
        }
    }

    public void Stop()
    {
        if (audioSource != null)
        {
            audioSource.Stop();
        }
    }

    public float[] GetAllSamples()
    {
        return GetSamples(0, data.Length);
    }

    /// <summary>
    /// startInPercent is used as a fraction of the sample count: 0.25 on 1000 samples starts at
    /// sample 250.
    /// </summary>
    public float[] GetSamplesByPercent(float startInPercent, int lengthInSamples, float rate = 1.0f)
    {
        return GetSamples(Mathf.RoundToInt(startInPercent * data.Length), lengthInSamples, rate);
    }

    public float[] GetSamples(int startInSamples, int outputLengthInSamples, float rate = 1.0f)
    {
        if (data == null || data.Length == 0)
        {
            return null;
        }

        // Output length is clamped to at least 100 and at most data.Length / rate. With 1000
        // samples, rate 2 and 800 requested, output becomes 500 and the input span 1000. A clip
        // shorter than 100 samples gets a negative start below, so the call returns null.
        if (outputLengthInSamples < 100)
        {
            outputLengthInSamples = 100;
        }
        else if(outputLengthInSamples > data.Length / rate)
        {
            outputLengthInSamples = Mathf.RoundToInt(data.Length / rate);
        }

        int inputLengthInSamples = Mathf.RoundToInt(outputLengthInSamples * rate);

        // A window running past the end is slid back so that it ends at the last sample: with
        // start 700 and span 500 on 1000 samples, start becomes 500.
        if(startInSamples + inputLengthInSamples >= data.Length)
        {
            startInSamples = data.Length - inputLengthInSamples;
        }

        //Bounds check request
        if (startInSamples >= 0 && startInSamples + inputLengthInSamples <= data.Length)
        {
            float[] result = new float[outputLengthInSamples];
            float sourceIndex = 0;

            for (int i = 0; i < outputLengthInSamples; i++)
            {
                // The read comes before the step, so output i comes from start + round(i * rate). At
                // rate 2 that is start, start+2 and so on.
                int indexOffset = Mathf.RoundToInt(sourceIndex);
                sourceIndex += rate;
                int index = startInSamples + indexOffset;
                if(index >= data.Length)
                {
                    Debug.LogError("GetSamples(" + startInSamples + ", " + outputLengthInSamples + ", " + rate + ")");
                    Debug.LogError("this.data.Length = " + data.Length + "  sourceIndex = " + index);
                    // A rounded step past the end is held at the final sample.
                    index = data.Length - 1;
                }
                result[i] = data[index];
            }

            return result;
        }
        else
        {
            Debug.LogError("Bad boundaries on call to GetSamples!\nstartInSamples = " + startInSamples + ", lengthInSamples = " + outputLengthInSamples + ", this.data.Length = " + data.Length);
        }

        return null;
    }

    /// <summary>
    /// Sets an in-memory clip synchronously; stopping the source first lets the auto-play at the
    /// end pass Play's isPlaying check.
    /// </summary>
    public void SetSound(AudioClip newSound, System.Action loadCallback = null)
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        if(audioSource != null)
        {
            audioSource.Stop();
        }

        audioClip = newSound;

        audioSource.clip = audioClip;
        // Pitch 1 and spatial blend 0 play the clip at normal speed and fully 2D.
        audioSource.pitch = 1;
        audioSource.spatialBlend = 0;

        data = new float[audioClip.samples];

        if (!audioClip.GetData(data, 0))
        {
            Debug.Log("Unable to get data from AudioClip in Sampler.SetSound!");
        }

        // The callback runs after data is filled, so it can query samples straight away.
        if (loadCallback != null)
        {
            Debug.Log("Calling the audio load callback on data with size " + data.Length);
            loadCallback();
        }

        if (audioSource.playOnAwake) 
        {
            Play();
        }
    }

    /// <summary>
    /// Coroutine overload that must be run with StartCoroutine. It reads a local file through WWW
    /// and only sets audioSource.clip and data once the clip reports Loaded. Unlike the clip
    /// overload, it leaves pitch and spatial blend as they were.
    /// </summary>
    public IEnumerator SetSound(string path, System.Action loadCallback = null)
    {
		
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        if (audioSource != null)
        {
            audioSource.Stop();
        }

        Debug.Log("Attempting to load audio file from " + path);
        WWW www = new WWW("file://" + path);

        audioClip = www.GetAudioClip(false);

        // Keeps yielding on the request until the clip reports Loaded or Failed.
        while (audioClip.loadState != AudioDataLoadState.Loaded && audioClip.loadState != AudioDataLoadState.Failed)
        {
            yield return www;
        }

        if (audioClip.loadState == AudioDataLoadState.Loaded)
        {
			audioSource.clip = audioClip;

			data = new float[audioClip.samples];

			if (!audioClip.GetData(data, 0))
			{
				Debug.LogWarning("Unable to get data from AudioClip in Sampler.SetSound!");
			}
			else
			{
				Debug.Log("Successfully loaded audio file from " + path);
			}

			if (loadCallback != null)
			{
				Debug.Log("Calling the audio load callback on data with size " + data.Length);
				loadCallback();
			}

			if (audioSource.playOnAwake)
			{
				Play();
			}
		}
		else
		{
			Debug.LogError("Failed to load audio from " + path + ". State = " + audioClip.loadState);
		}
    }
}
