/*
 * Compresses audio in place as a Unity audio filter. Each buffer that reaches OnAudioFilterRead is
 * mapped by one of three curves, chosen from CompressionFunction. Samples within ±Threshold pass
 * through unchanged. Above it, the overshoot is divided by Ratio (fixed), divided by Ratio plus
 * itself (linear), or squared (quadratic), and negative samples are mirrored.
 */
using UnityEngine;

public class Compressor : MonoBehaviour
{
    //When the amplitude becomes greater than 1.0 or smaller than -1.0,
    //the samples will be clipped
//the compressionRatio determines the smoothness of the compression
    public Type CompressionFunction;
    public float Threshold = 0.5f;
    public float Ratio = 1.5f;

    void OnAudioFilterRead(float[] data, int channels)
    {
        // FIXED falls to the default branch and keeps this instance; a new compressor is built for
        // every buffer.
        ICompressor compressor = new FixedCompressor();

        switch (CompressionFunction)
        {
            case Type.LINEAR:
                compressor = new LinearCompressor();
                break;

            case Type.QUADRATIC:
                compressor = new QuadraticCompressor();
                break;

            default:
                break;
        }

        // data holds interleaved samples for all channels, so each sample is compressed alike
        // regardless of channels.
        for (int i = 0; i < data.Length; i++)
            data[i] = compressor.Compress(data[i], Threshold, Ratio);
    }

    public interface ICompressor
    {
        float Compress(float input, float compressionThreshold, float compressionRatio);
    }

    private class FixedCompressor : ICompressor
    {

        public float Compress(float input, float compressionThreshold, float compressionRatio)
        {
            float newOut = input;

            if (input > compressionThreshold)
            {
                // Example with Threshold 0.5 and Ratio 1.5: input 0.8 gives 0.5 + 0.3 / 1.5 = 0.7.
                newOut = compressionThreshold + (input - compressionThreshold) / compressionRatio;
            }
            else if (input < (-1f * compressionThreshold))
            {
                newOut = (-1f * compressionThreshold) + (input + compressionThreshold) / compressionRatio;
            }

            return newOut;
        }
    }

    private class LinearCompressor : ICompressor
    {

        public float Compress(float input, float compressionThreshold, float compressionRatio)
        {
            float newOut = input;

            if (input > compressionThreshold)
            {
                float overshoot = input - compressionThreshold;
                // The divisor grows with the overshoot, so larger peaks are squeezed harder: with
                // the defaults, 0.8 gives 0.5 + 0.3 / 1.8 ≈ 0.667.
                newOut = compressionThreshold + overshoot / (compressionRatio + overshoot);
            }
            else if (input < (-1f * compressionThreshold))
            {
                float overshoot = input + compressionThreshold;
                // Here overshoot is negative, so subtracting it mirrors the positive branch.
                newOut = (-1f * compressionThreshold) + overshoot / (compressionRatio - overshoot);
            }

            return newOut;
        }
    }

    private class QuadraticCompressor : ICompressor
    {

        public float Compress(float input, float compressionThreshold, float compressionRatio)
        {
            float newOut = input;

            if (input > compressionThreshold)
            {
                float overshoot = input - compressionThreshold;
                // With Threshold 0.5, input 0.8 gives 0.5 + 0.09 = 0.59.
                newOut = compressionThreshold + overshoot * overshoot;
            }
            else if (input < (-1f * compressionThreshold))
            {
                float overshoot = input + compressionThreshold;
                // Mirror of the positive branch: -0.8 gives -0.5 - 0.09 = -0.59.
                newOut = (-1f * compressionThreshold) - overshoot * overshoot;
            }

            return newOut;
        }
    }

    public enum Type { FIXED, LINEAR, QUADRATIC }
}
