/*
 * Plays one music track at a time and shapes it to the game state. Menu-like states tween a
 * lowpass mixer parameter to its enabled value, the game state tweens it to its disabled value,
 * and each frame the pitch follows Time.timeScale. Initialize only subscribes handlers; playback
 * starts on the application-started event. The shared music node is null when no track is held or
 * music is disabled, and handlers reach it through null-conditional access.
 */
using System.Collections.Generic;
using DG.Tweening;
using Telretor.Audio.Entities;
using UnityEngine;

namespace Telretor.Application.Managers
{
    public static class MusicManager
    {
        /// <summary>
        /// Currently playing node, or null when none; PlayMusic starts a track only while this is
        /// empty.
        /// </summary>
        private static Node music;
        /// <summary>
        /// Index into SettingsManager.music.musics of the current track, excluded from the next
        /// random pick.
        /// </summary>
        private static int musicIndex;

        public static void Initialize()
        {
            Subscribe();
        }

        private static void Subscribe()
        {
            Telretor.Events.ApplicationStarted += OnApplicationStarted;
            Telretor.Events.MusicEnabled += OnMusicEnabled;
            Telretor.Events.MusicDisabled += OnMusicDisabled;
            Events.MenuState += OnMenuState;
            Events.GameState += OnGameState;
            Events.FinishState += OnFinishState;
            Events.MissionsState += OnMissionsState;
            Events.DailyRewardState += OnDailyRewardState;
            Events.ReviveState += OnReviveState;
            Events.SlowMotionStarted += OnSlowMotionStarted;
            Events.SlowMotionFinished += OnSlowMotionFinished;
            Events.Update += OnUpdate;
        }

        private static void Unsubscribe()
        {

        }

        private static void OnApplicationStarted()
        { 
            // -1 matches no index, so the first pick can choose any track.
            musicIndex = -1;
            musicIndex = GetRandomMusicIndex();
            PlayMusic();
            // Applied without a tween at startup.
            EnableMusicFilter(false);
        }

        private static void OnMusicEnabled()
        {
            PlayMusic();
            EnableMusicFilter(false);
        }

        private static void OnMusicDisabled()
        {
            // Drops the reference so the next MusicEnabled starts a fresh track through PlayMusic.
            music = null;
        }

        private static void OnMenuState()
        { 
            // A new track is picked only when returning to the menu from the finish screen.
            if (StatesManager.previousState == StatesManager.State.Finish)
                ChangeMusic();

            EnableMusicFilter();
        }

        private static void OnGameState()
        { 
            DisableMusicFilter();
        }

        private static void OnFinishState()
        { 
            EnableMusicFilter();
        }

        private static void OnMissionsState()
        { 
            EnableMusicFilter();
        }

        private static void OnDailyRewardState()
        { 
            EnableMusicFilter();
        }

        private static void OnReviveState()
        { 
            EnableMusicFilter();
        }

        private static void OnSlowMotionStarted()
        { 
        }

        private static void OnSlowMotionFinished()
        { 
        }

        private static void OnUpdate()
        {
            // Pitch follows time scale from 0.3 at a stopped clock to 1 at normal speed; for
            // example, timeScale 0.5 gives 0.65.
            music?.SetPitch(Math.Lerp(0.3, 1d, Time.timeScale));
        }

        private static void PlayMusic()
        {
            if (!music)
                 music = Telretor.Music.Play(SettingsManager.music.musics[musicIndex], true);
        }

        private static void ChangeMusic()
        {
            if (music != null)
            {
                music.Stop();
                music = null;
            }

            musicIndex = GetRandomMusicIndex();

            PlayMusic();
        }

        private static int GetRandomMusicIndex()
        {
            // Collects every index except the current one, so ChangeMusic never replays the same
            // track when two or more exist.
            List<int> indexes = new List<int>();

            for (int i = 0; i < SettingsManager.music.musics.Length; i++)
                if (i != musicIndex)
                    indexes.Add(i);

            return Telretor.List_Random.Random(indexes);
        }

        private static void EnableMusicFilter(bool animation = true)
        {
            // With animation, the mixer's current lowpass value becomes the tween start, so an
            // interrupted tween continues from where it stopped instead of jumping.
            if (animation)
            {
                float startValue = 0;

                music?.source.outputAudioMixerGroup.audioMixer.GetFloat("lowpass", out startValue);

                // Stops any running tween first so an earlier enable or disable tween cannot keep
                // writing the parameter.
                music?.StopTweens(false, false);
                music?.Sequence(music?.Value(SettingsManager.application.lowpassFilterDuration, 
                    startValue, SettingsManager.application.lowpassFilterEnabled, 
                    value => music.source.outputAudioMixerGroup.audioMixer
                        .SetFloat("lowpass", value)));
            }
            else
            {
                // Without animation, the enabled value is applied at once.
                music?.source.outputAudioMixerGroup
                    .audioMixer.SetFloat("lowpass", SettingsManager.application.lowpassFilterEnabled);
            }
        }

        /// <summary>
        /// Mirror of EnableMusicFilter that moves the same lowpass parameter toward the disabled
        /// value.
        /// </summary>
        private static void DisableMusicFilter(bool animation = true)
        {
            if (animation)
            {
                float startValue = 0;

                music?.source.outputAudioMixerGroup.audioMixer.GetFloat("lowpass", out startValue);

                music?.StopTweens(false, false);
                music?.Sequence(music.Value(SettingsManager.application.lowpassFilterDuration, startValue, 
                    SettingsManager.application.lowpassFilterDisabled, 
                    value => music.source.outputAudioMixerGroup.audioMixer
                        .SetFloat("lowpass", value)));
            }
            else
            {
                music?.source.outputAudioMixerGroup
                    .audioMixer.SetFloat("lowpass", SettingsManager.application.lowpassFilterDisabled);
            }
        }
    }
}
