/*
 * Keeps music in step with application and ad events. At start it fires the enable events for
 * music and sound. It pauses enabled music during an ad, or during a pause that asks for it, and
 * restores it afterwards. Resuming only ever moves music from Paused back to Enabled, so music the
 * player turned off stays off.
 */
using Telretor.Entities;
using Telretor.Platform;
using Telretor.Managers;
using UnityEngine.Audio;

namespace Telretor.Managers 
{
    /// <summary>
    /// Support class of AudioManager
    /// MANAGING ALL SOUNDS IN PROJECT
    /// </summary>
    public static class AudioManager
    {
        public static void Initialize() {
            Subscribe();
        }

        private static void Subscribe() {
            Events.ApplicationStarted += OnApplicationStarted;
            Events.ApplicationPaused += OnApplicationPaused;
            Events.ApplicationResumed += OnApplicationResumed;
            Events.AdShowed += OnAdShowed;
            Events.AdHidden += OnAdHidden;
        }

        /// <summary>
        /// Fires the enable events once at start for whatever state Music and Sound already hold,
        /// so listeners can apply it.
        /// </summary>
        private static void OnApplicationStarted() {
            if(Music.state == Music.State.Enabled) Events.OnMusicEnabled();
            if(Sound.state == Sound.State.Enabled) Events.OnSoundEnabled();
        }

        private static void OnApplicationResumed() {
            if(Music.state == Music.State.Paused) Music.ChangeState(Music.State.Enabled);
        }

        /// <summary>
        /// The audio flag decides whether a pause silences music; with false, music keeps its
        /// current state.
        /// </summary>
        private static void OnApplicationPaused(bool audio) {
            if(audio && Music.state == Music.State.Enabled) Music.ChangeState(Music.State.Paused);
        }

        /// <summary>
        /// Ad types not listed in the switch fall through with no change to music.
        /// </summary>
        private static void OnAdShowed(Ad.Type type) {
            if(Music.state == Music.State.Enabled) {
                switch(type) {
                    case Ad.Type.Promotion:
                    case Ad.Type.Incentivized:
                    case Ad.Type.Interstitial:
                    case Ad.Type.Video:
                        Music.ChangeState(Music.State.Paused);
                        break;
                }
            }
        }

        /// <summary>
        /// Only music this manager could have paused is restored; Enabled or other states are left
        /// alone.
        /// </summary>
        private static void OnAdHidden(Ad.Type type) {
            if(Music.state == Music.State.Paused) {
                switch(type) {
                    case Ad.Type.Promotion:
                    case Ad.Type.Incentivized:
                    case Ad.Type.Interstitial:
                    case Ad.Type.Video:
                        Music.ChangeState(Music.State.Enabled);
                        break;
                }
            }
        }
    }
}
