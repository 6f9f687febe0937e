/*
 * Stores the sound-effects switch persistently and gates playback on it. ToggleState flips the
 * state, saves it and announces it. Play takes a sound element from the pool and starts it with
 * the reference's target pitch and volume.
 */
namespace Telretor
{
    /// <summary>
    /// Sound effects on or off, kept like Music's state; sounds play from the sound pool only
    /// while enabled.
    /// </summary>
    public class Sound
    {
        public enum State
        {
            Enabled,
            Disabled
        }

        private static readonly string storageKey = "states.sound";
        /// <summary>
        /// Read from storage when the class is first used; Enabled when nothing is stored.
        /// </summary>
        public static State state = (State)Managers.StorageManager.GetInt(storageKey, (int)State.Enabled);

        public static State ToggleState()
        {
            state = state == State.Enabled ? State.Disabled : State.Enabled;

            Managers.StorageManager.SetInt(storageKey, (int)state);
            Managers.StorageManager.Save();

            if (state == State.Enabled) Events.OnSoundEnabled();
            else Events.OnSoundDisabled();

            return state;
        }

        public static Audio.Entities.Node Play(Audio.Reference reference)
        {
            // Callers get null while sound is disabled and must allow for it.
            if (state != State.Enabled) return null;

            return Managers.PoolsManager.CreateElement<Audio.Entities.Sound>().Play(reference, reference.GetTargetPitch(), reference.GetTargetVolume(), false);
        }
    }
}
