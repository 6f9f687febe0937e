using System.Runtime.InteropServices;

namespace Telretor
{
    public static class Music
    {
        public enum State
        {
            Enabled,
            Disabled,
            Paused
        }

        private static readonly string storageKey = "states.music";
        public static State state;

        static Music()
        {
            state = (State)Telretor.Managers.StorageManager.GetInt(storageKey, Platform.Settings.settings.musicEnabledDefault ? (int)State.Enabled : (int)State.Disabled);

            if (Available() == false)
            {
                state = State.Disabled;
            }
        }

        [DllImport("__Internal", EntryPoint = "Music_Available")]
        private static extern bool Music_Available();

        private static void Enable()
        {
            SetState(State.Enabled);
            SaveState();

            Events.OnMusicEnabled();
        }

        private static void Disable()
        {
            SetState(State.Disabled);

            SaveState();

            Events.OnMusicDisabled();
        }

        private static void Pause()
        {
            SetState(State.Paused);

            PauseSounds();

            Events.OnMusicPaused();
        }

        private static void Resume()
        {
            SetState(State.Enabled);

            SaveState();

            ResumeSounds();

            Events.OnMusicResumed();
        }

        private static void Stop()
        {
            StopSounds();

            Events.OnMusicStopped();
        }

        private static void PauseSounds()
        {
            foreach (Audio.Entities.Music sound in Managers.PoolsManager.GetPoolsActiveElements<Audio.Entities.Music>())
            {
                sound.Pause();
            }
        }

        private static void ResumeSounds()
        {
            foreach (Audio.Entities.Music sound in Managers.PoolsManager.GetPoolsActiveElements<Audio.Entities.Music>())
            {
                sound.Resume();
            }
        }

        private static void StopSounds()
        {
            foreach (Audio.Entities.Music sound in Managers.PoolsManager.GetPoolsActiveElements<Audio.Entities.Music>())
            {
                sound.Stop();
            }
        }

        public static Audio.Entities.Node Play(Audio.Reference reference, float pitch, float volume, bool loop = false)
        {
            if (state == State.Enabled)
            {
                return Managers.PoolsManager.CreateElement<Audio.Entities.Music>().Play(reference, pitch, volume, loop);
            }
            else
            {
                return null;
            }
        }

        public static Audio.Entities.Node Play(Audio.Reference reference, float pitch)
        {
            return Play(reference, pitch, reference.GetTargetVolume(), false);
        }

        public static Audio.Entities.Node Play(Audio.Reference reference, bool loop = false)
        {
            return Play(reference, reference.GetTargetPitch(), reference.GetTargetVolume(), loop);
        }

        private static void SetState(State state)
        {
            Music.state = state;
        }

        public static State ChangeState(State state)
        {
            if (Music.state != state)
            {
                switch (state)
                {
                    case State.Enabled:
                        {
                            if (Music.state.Equals(State.Disabled))
                            {
                                Enable();
                            }
                            else if (Music.state.Equals(State.Paused))
                            {
                                Resume();
                            }
                        }
                        break;

                    case State.Disabled:
                        {
                            Disable();

                            Stop();
                        }
                        break;

                    case State.Paused:
                        {
                            Pause();
                        }
                        break;

                }
            }

            return Music.state;
        }

        public static State ToggleState()
        {
            switch (state)
            {
                case State.Enabled:
                    {
                        Disable();

                        Stop();
                    }
                    break;

                case State.Disabled:
                    {
                        Enable();
                    }
                    break;

                case State.Paused:
                    {
                        Resume();
                    }
                    break;
            }

            return state;
        }

        private static void SaveState()
        {
            Telretor.Managers.StorageManager.SetInt(storageKey, (int)state);
            Telretor.Managers.StorageManager.Save();
        }

        public static bool Available()
        {
            #if UNITY_EDITOR
                return true;
            #elif UNITY_IOS
                return Music_Available();
            #else
                return true;
            #endif
        }
    }
}
