// Stand-in for the Firebase SDK (Firebase app, Analytics, Remote Config): analytics print what they are sent; remote config never answers.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public enum LogLevel
    {
        Error = 4
    }

    public class FirebaseApp
    {
        public static LogLevel LogLevel { get; set; }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        public readonly string name;
        public readonly string value;

        public Parameter(string name, string value)
        {
            this.name = name;
            this.value = value;
        }
    }

    public static class FirebaseAnalytics
    {
        private static bool collectionEnabled = true;

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            collectionEnabled = enabled;
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            if (collectionEnabled) Console.WriteLine("Firebase: event " + name);
        }

        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            if (collectionEnabled) Console.WriteLine("Firebase: screen " + screenName);
        }
    }
}

namespace Firebase.RemoteConfig
{
    // No remote values: a key reads as false / 0.
    public class ConfigValue
    {
        public bool BooleanValue
        {
            get { return false; }
        }

        public double DoubleValue
        {
            get { return 0.0; }
        }
    }

    public static class FirebaseRemoteConfig
    {
        public static ConfigValue GetValue(string key)
        {
            return new ConfigValue();
        }

        // No server answers: the task never completes, so nothing is fetched or activated.
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            return new TaskCompletionSource<bool>().Task;
        }

        public static bool ActivateFetched()
        {
            return false;
        }
    }
}
