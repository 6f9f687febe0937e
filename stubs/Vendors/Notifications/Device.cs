// Stand-in for the phone's local notifications: records what is scheduled and cancelled, and prints it.
using System;
using System.Collections.Generic;

namespace LocalNotifications
{
    public static class Device
    {
        public class Notification
        {
            public string text;
            public long time;
        }

        public static readonly List<Notification> scheduled = new List<Notification>();

        // The phone grants it.
        public static void RequestAuthorization()
        {
        }

        // `time`: when it fires, in seconds on the caller's clock.
        public static void Schedule(string text, long time)
        {
            scheduled.Add(new Notification { text = text, time = time });
            Console.WriteLine("Notifications: scheduled \"" + text + "\" at " + time);
        }

        public static void CancelAll()
        {
            if (scheduled.Count > 0) Console.WriteLine("Notifications: cancelled " + scheduled.Count);
            scheduled.Clear();
        }
    }
}
