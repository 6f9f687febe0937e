using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Telretor.Managers;
using Telretor.Presentations;
using UnityEngine;

namespace Telretor.Example
{
    /// <summary>
    /// The host's part of the game: the one scene object, the frames, the finger, and what the
    /// renderer would draw, in text. Commands come from standard input, one a line.
    /// </summary>
    public static class Program
    {
        private static Vector2 pointer;

        public static void Main(string[] args)
        {
            PlayerPrefs.StandInFile = args.Length > 0 ? args[0] : "telretor.prefs";
            // The scene object: the application, and the events that the native plug-ins send their answers to.
            new GameObject("application", typeof(Events), typeof(Application.Managers.ApplicationManager));
            EngineLoop.RunFrame();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                Console.WriteLine("> " + line);
                // As Unity does when the application quits, the preferences are written.
                if (words[0] == "quit") { PlayerPrefs.Save(); break; }

                try
                {
                    Run(words);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Error: " + (exception.InnerException ?? exception).Message);
                }
            }
        }

        private static void Run(string[] words)
        {
            switch (words[0])
            {
                case "wait": EngineLoop.Run(Number(words[1])); break;
                case "touch": Point(true, words); break;
                case "drag": Point(true, words); break;
                case "release": Input.StandInPointer(false, pointer); EngineLoop.RunFrame(); break;
                case "press": Press(words[1], words.Skip(2).ToArray()); EngineLoop.RunFrame(); break;
                case "pause": EngineLoop.SendApplicationPause(true); EngineLoop.SendApplicationFocus(false); break;
                case "resume": EngineLoop.SendApplicationFocus(true); EngineLoop.SendApplicationPause(false); EngineLoop.RunFrame(); break;
                case "look": Look(); break;
                default: Console.WriteLine("Unknown command: " + words[0]); break;
            }
        }

        private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

        private static void Point(bool down, string[] words)
        {
            pointer = new Vector2(Number(words[1]), Number(words[2]));
            Input.StandInPointer(down, pointer);
            EngineLoop.RunFrame();
        }

        /// <summary>
        /// Calls the public handler on the active object of the named type, as a button's click does.
        /// </summary>
        private static void Press(string target, string[] arguments)
        {
            var dot = target.LastIndexOf('.');
            var typeName = target.Substring(0, dot);
            var methodName = target.Substring(dot + 1);

            var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(assembly => assembly.GetTypes())
                .Where(type => typeof(Component).IsAssignableFrom(type) && (type.Name == typeName || type.FullName == typeName))
                .OrderByDescending(type => type.Namespace != null && type.Namespace.StartsWith("Telretor.Application"));

            foreach (var type in types)
            {
                var component = UnityEngine.Object.FindObjectOfType(type);
                if (component == null) continue;

                // A handler's missing trailing arguments (the event system's event data) are passed as null.
                var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .Where(candidate => candidate.Name == methodName && candidate.GetParameters().Length >= arguments.Length)
                    .OrderBy(candidate => candidate.GetParameters().Length).First();
                var values = method.GetParameters().Select((parameter, i) => i < arguments.Length ? Convert(arguments[i], parameter.ParameterType) : null).ToArray();
                method.Invoke(component, values);
                return;
            }

            Console.WriteLine("No active " + typeName);
        }

        private static object Convert(string word, Type type)
        {
            if (word == "null") return null;
            if (type.IsEnum) return Enum.Parse(type, word, true);
            if (type == typeof(string)) return word;
            return System.Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The active screens under the canvas in drawing order, each with the texts that it shows.
        /// </summary>
        private static void Look()
        {
            if (CanvasManager.canvas == null) return;

            foreach (Transform child in CanvasManager.canvas.transform)
            {
                if (!child.gameObject.activeInHierarchy || child.GetComponent<Presentation>() == null) continue;

                var texts = child.GetComponentsInChildren<UnityEngine.UI.Text>()
                    .Select(text => text.text).Where(text => !string.IsNullOrEmpty(text));
                Console.WriteLine("[" + child.name + "] " + string.Join(" | ", texts));
            }
        }
    }
}
