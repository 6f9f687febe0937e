// Stand-in for UnityEngine's audio output (the engine is absent): an AudioSource records what it plays and for how long; nothing is heard.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds; a read-only property in Unity, a field here so that an asset file can give it.
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public AudioMixerGroup outputAudioMixerGroup;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public float spatialBlend;
        [NonSerialized] private bool playing;
        [NonSerialized] private bool paused;
        [NonSerialized] private float startedAt;
        [NonSerialized] private float offset;
        [NonSerialized] private float oneShotEnd;

        // Outside Unity's API: the clip last started by PlayOneShot.
        public AudioClip StandInOneShot { get; private set; }

        private static float Now { get { return Time.unscaledTime; } }

        // Seconds into the clip (unscaled time; pitch is not applied).
        public float time
        {
            get
            {
                float t = offset + (playing && !paused ? Now - startedAt : 0f);
                if (loop && clip != null && clip.length > 0f)
                {
                    t %= clip.length;
                }
                return t;
            }
            set
            {
                offset = value;
                startedAt = Now;
            }
        }

        // True after Play until Stop or, without loop, until the clip's length has passed.
        public bool isPlaying
        {
            get
            {
                if (playing && !loop && (clip == null || offset + (paused ? 0f : Now - startedAt) >= clip.length))
                {
                    playing = false;
                }
                return (playing && !paused) || Now < oneShotEnd;
            }
        }

        public void Play()
        {
            playing = clip != null;
            paused = false;
            offset = 0f;
            startedAt = Now;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            offset = 0f;
            oneShotEnd = 0f;
        }

        public void Pause()
        {
            if (playing && !paused)
            {
                offset += Now - startedAt;
                paused = true;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                startedAt = Now;
            }
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                return;
            }
            StandInOneShot = clip;
            oneShotEnd = Math.Max(oneShotEnd, Now + clip.length);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        [NonSerialized] private Dictionary<string, float> parameters;

        private Dictionary<string, float> Parameters { get { return parameters ?? (parameters = new Dictionary<string, float>()); } }

        public bool SetFloat(string name, float value)
        {
            Parameters[name] = value;
            return true;
        }

        // False (and 0) for a parameter never set.
        public bool GetFloat(string name, out float value)
        {
            return Parameters.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        [NonSerialized] private AudioMixer mixer;

        // Every group belongs to a mixer; a group loaded without one gets its own.
        public AudioMixer audioMixer { get { return mixer ?? (mixer = new AudioMixer()); } }
    }
}
