using Haptics = global::Internal.Vibration.Haptics;

namespace Telretor
{
    /// <summary>
    /// The vibration setting and the phone's vibration. The state persists under "states.vibration"
    /// (Enabled when nothing is stored), like `Music`'s.
    /// </summary>
    public static class Vibration
    {
        public enum State
        {
            Enabled,
            Disabled
        }

        public enum Style
        {
            Rigid,
            Medium,
            Soft
        }

        private static readonly string storageKey = "states.vibration";
        public static State state = (State)Managers.StorageManager.GetInt(storageKey, (int)State.Enabled);

        /// <summary>
        /// Flips, saves, then raises VibrationEnabled or VibrationDisabled.
        /// </summary>
        public static State ToggleState()
        {
            state = state == State.Enabled ? State.Disabled : State.Enabled;

            Managers.StorageManager.SetInt(storageKey, (int)state);
            Managers.StorageManager.Save();

            if (state == State.Enabled) Events.OnVibrationEnabled();
            else Events.OnVibrationDisabled();

            return state;
        }

        public static bool Available()
        {
            return Haptics.available;
        }

        /// <summary>
        /// Does nothing while disabled or without a vibration motor.
        /// </summary>
        public static void Vibrate(Style style)
        {
            if (state != State.Enabled || !Available()) return;

            switch (style)
            {
                case Style.Rigid: Haptics.Vibrate(Haptics.Impact.Heavy); break;
                case Style.Medium: Haptics.Vibrate(Haptics.Impact.Medium); break;
                case Style.Soft: Haptics.Vibrate(Haptics.Impact.Light); break;
            }
        }
    }
}
