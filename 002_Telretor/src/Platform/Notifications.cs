using Device = global::LocalNotifications.Device;

namespace Telretor.Platform
{
    /// <summary>
    /// Local notifications on the phone.
    /// </summary>
    public static class Notifications
    {
        /// <summary>
        /// Asks the phone for permission to notify.
        /// </summary>
        public static void Connect()
        {
            Device.RequestAuthorization();
        }

        /// <summary>
        /// Cancels every scheduled notification.
        /// </summary>
        public static void Reset()
        {
            Device.CancelAll();
        }

        /// <summary>
        /// Schedules `text` to fire at `seconds` (a `Times.NowSeconds` time).
        /// </summary>
        public static void Create(string text, long seconds)
        {
            Device.Schedule(text, seconds);
        }
    }
}
