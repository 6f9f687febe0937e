using UnityEngine;

namespace Telretor.Audio.Entities
{

public abstract class Node : Telretor.Entities.Node
{
    [UnityEngine.Header("Node references")]
    public AudioSource source;

    /// <summary>
    /// Volume and pitch come from the caller, not the reference. A looping player keeps playing
    /// until Stop is called.
    /// </summary>
    public virtual Node Play(Reference reference, double pitch, double volume, bool loop = false)
    {
        source.clip = reference.clip;
        source.volume = (float)volume;
        source.pitch = (float)pitch;
        source.loop = loop;
        source.spatialBlend = reference.spatial ? 1 : 0;
        source.outputAudioMixerGroup = reference.output;

        SetParent(null, false);

        if (source.clip != null)
        {
            if (reference.delay > 0f)
            {
                Sequence(
                    Delay(reference.delay),
                    Finish(() => source.Play())
                );
            }
            else
            {
                source.Play();
            }

            // A one-shot returns itself after the clip's playing time (its length over the pitch)
            // plus the delay. For example, a 2 s clip at pitch 0.5 with a 0.5 s delay ends at 4.5 s.
            if (loop == false)
            {
                Sequence(
                    Name("stop"),
                    Delay(source.clip.length / source.pitch + reference.delay),
                    Finish(() => Destroy())
                );
            }
        }
        else
        {
            // With no clip there is nothing to play, so the player is returned at once.
            Destroy();
        }

        return this;
    }

    public virtual Node Play(Reference reference, double pitch)
    {
        return Play(reference, pitch, reference.volume, false);
    }

    public virtual Node Play(Reference reference)
    {
        return Play(reference, reference.GetTargetPitch(), reference.GetTargetVolume(), false);
    }

    public virtual void SetVolume(double volume)
    {
        source.volume = (float)volume;
    }

    public virtual void SetPitch(double pitch)
    {
        source.pitch = (float)pitch;
    }

    public virtual void SetLoop(bool loop)
    {
        source.loop = loop;
        // Looping cancels the pending end-of-clip return, so the player isn't returned while it
        // is looping.
        if (loop) StopTween("stop", false);
    }

    public virtual void Stop()
    {
        Destroy();
    }

    public override void Pause()
    {
        source.Pause();
    }

    public override void Resume()
    {
        source.UnPause();
    }
}

} // namespace Telretor.Audio.Entities
