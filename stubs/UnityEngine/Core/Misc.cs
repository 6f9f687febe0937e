// Stand-in for UnityEngine's Debug, Application, Screen and inspector attributes (the engine is absent): plain values and prints.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(Line(message));
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + Line(message));
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("Error: " + Line(message));
        }

        public static void LogException(Exception exception)
        {
            Console.Out.WriteLine("Exception: " + exception);
        }

        private static string Line(object message)
        {
            // Line breaks become spaces so that each message prints as one line, whereas Unity
            // keeps multi-line messages.
            return (message == null ? "Null" : message.ToString()).Replace("\r", "").Replace('\n', ' ');
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        /// <summary>
        /// Unity also has ReachableViaCarrierDataNetwork with the value 1, which is not declared
        /// here.
        /// </summary>
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        // Reachable unless a test sets it.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url)
        {
            // The URL is only printed; Unity opens it in the browser or in the app that handles
            // it.
            Console.Out.WriteLine("OpenURL: " + url);
        }
    }

    public static class Screen
    {
        public static int width
        {
            // The screen size is fixed at 1080 by 1920 here, whereas Unity reports the real size
            // of the screen or window.
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public readonly float height;

        public SpaceAttribute(float height)
        {
            this.height = height;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    /// Honoured by AddComponent: the listed components are added first when missing.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;

        /// <summary>
        /// Only one type can be given here, whereas Unity's RequireComponent also has constructors
        /// that take two or three types.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            types = new[] { requiredComponent };
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // Only imported.
    public static class SceneManager
    {
    }
}
