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
        public float spatialBlend;
        [NonSerialized] private bool playing;
        [NonSerialized] private bool paused;
        [NonSerialized] private float startedAt;
        [NonSerialized] private float offset;
        [NonSerialized] private float oneShotEnd;

        private static float Now { get { return Time.unscaledTime; } }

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
