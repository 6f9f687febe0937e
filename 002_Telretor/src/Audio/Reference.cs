/*
 * Serializable settings telling a Node how to play one clip: volume, pitch or random pitch range,
 * delay, 3D blend and mixer output.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Telretor.Audio
{

[System.Serializable]
public class Reference
{
    public AudioClip clip;

    [Range(0f, 1f)]
    public float volume;
    [Range(0f, 5f)]
    public float pitch;
    /// <summary>
    /// Node.Play waits this many seconds before starting and adds it to the one-shot's end time.
    /// </summary>
    [Range(0f, 5f)]
    public float delay;
    /// <summary>
    /// Node.Play turns this into a spatialBlend of 1 (3D) or 0 (2D).
    /// </summary>
    public bool spatial;
    public bool randomPitch;
    [Range(0f, 5f)]
    public float minRandomPitch;
    [Range(0f, 5f)]
    public float maxRandomPitch;
    public AudioMixerGroup output;

    public virtual float GetTargetVolume()
    {
        return volume;
    }

    public virtual float GetTargetPitch()
    {
        // When set, the fixed pitch field is ignored in favor of the min and max bounds.
        if (randomPitch)
        {
            return (float)Math.Random(minRandomPitch, maxRandomPitch);
        }

        return pitch;
    }
}

} // namespace Telretor.Audio
