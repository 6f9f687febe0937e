// Stand-in for the Spine runtime (Esoteric.Spine; the vendor's runtime is absent): animation state kept per track, no skeleton data or timeline.
using System;
using System.Collections.Generic;

namespace Esoteric.Spine
{
    public class Event
    {
        public string name;

        public override string ToString()
        {
            return name;
        }
    }

    public class TrackEntry
    {
        public int trackIndex;
        public string animation;
        public bool loop;
        public float delay;
        public float timeScale = 1.0f;
    }

    // Keeps the current entry of each track and the entries queued after it. Without animation
    // data nothing advances, so Complete and Event are never raised.
    public class AnimationState
    {
        private readonly SortedDictionary<int, TrackEntry> current = new SortedDictionary<int, TrackEntry>();
        private readonly List<TrackEntry> queued = new List<TrackEntry>();

        public event Action<TrackEntry, Event> Event;
        public event Action<TrackEntry> Complete;

        public IEnumerable<TrackEntry> Tracks
        {
            get { return new List<TrackEntry>(current.Values); }
        }

        /// <summary>
        /// Any name is accepted, unlike Spine, which throws ArgumentException for an animation the
        /// skeleton data lacks.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            queued.RemoveAll(entry => entry.trackIndex == trackIndex);
            var entry = new TrackEntry { trackIndex = trackIndex, animation = animationName, loop = loop };
            current[trackIndex] = entry;
            return entry;
        }

        /// <summary>
        /// The delay is kept as given, unlike Spine, which measures a zero or negative delay from
        /// the end of the previous entry.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry { trackIndex = trackIndex, animation = animationName, loop = loop, delay = delay };
            if (current.ContainsKey(trackIndex)) queued.Add(entry);
            else current[trackIndex] = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            current.Remove(trackIndex);
            queued.RemoveAll(entry => entry.trackIndex == trackIndex);
        }

        public void ClearTracks()
        {
            current.Clear();
            queued.Clear();
        }
    }

    public class Skeleton
    {
        public string skin;

        public void SetSkin(string skinName)
        {
            skin = skinName;
        }

        public void SetToSetupPose()
        {
        }

        public void SetBonesToSetupPose()
        {
        }

        public void SetSlotsToSetupPose()
        {
        }
    }
}
