// Stand-in for UnityEngine.Resources, TextAsset and ScriptableObject (the engine is absent): loads the JSON data of the Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string content;

        /// <summary>
        /// This constructor is internal, so game code cannot build a TextAsset from a string as it
        /// can with Unity's public constructor.
        /// </summary>
        internal TextAsset(string text)
        {
            content = text;
        }

        /// <summary>
        /// Only the text is offered here; Unity's TextAsset also exposes the raw bytes.
        /// </summary>
        public string text
        {
            get { return content; }
        }

        public override string ToString()
        {
            return content;
        }
    }

    /// <summary>
    /// The body is empty: Unity's ScriptableObject supplies a static CreateInstance method, which
    /// this stub does not have.
    /// </summary>
    public class ScriptableObject : Object
    {
    }

    /// Assets live in files under Resources.root: .prefab and .asset are JSON (see the shared contract), text files are TextAssets.
    public static class Resources
    {
        /// <summary>
        /// Unity loads Resources assets packed into the build. Here they are loose files under this
        /// folder, looked up by their relative path without extension, and the index is rebuilt
        /// whenever root changes.
        /// </summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        private static readonly string[] textExtensions = { ".json", ".txt", ".bytes", ".csv", ".xml", ".yaml", ".html", ".htm" };
        private static string indexedRoot;
        private static SortedDictionary<string, List<string>> index;
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            List<string> files;
            if (!Index().TryGetValue(Normalize(path), out files)) return null;
            foreach (string file in files)
            {
                Object found = As(LoadFile(file), type);
                if (found != null) return found;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] LoadAll(string path, Type type)
        {
            string folder = Normalize(path);
            List<Object> found = new List<Object>();
            foreach (KeyValuePair<string, List<string>> entry in Index())
            {
                if (folder.Length > 0 && !string.Equals(entry.Key, folder, StringComparison.OrdinalIgnoreCase)
                    && !entry.Key.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase)) continue;
                foreach (string file in entry.Value)
                {
                    Object asset = As(LoadFile(file), type);
                    if (asset != null) found.Add(asset);
                }
            }
            return found.ToArray();
        }

        internal static void ClearCache()
        {
            cache.Clear();
            index = null;
        }

        internal static Object As(Object asset, Type type)
        {
            if ((object)asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go)
            {
                if (type == typeof(Transform)) return go.tr;
                if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            }
            return null;
        }

        private static string Normalize(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim().Trim('/');
        }

        private static SortedDictionary<string, List<string>> Index()
        {
            if (index != null && indexedRoot == root) return index;
            index = new SortedDictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            indexedRoot = root;
            cache.Clear();
            if (!Directory.Exists(root)) return index;
            foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string extension = Path.GetExtension(file).ToLowerInvariant();
                if (extension != ".prefab" && extension != ".asset" && Array.IndexOf(textExtensions, extension) < 0) continue;
                string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
                string key = relative.Substring(0, relative.Length - extension.Length);
                List<string> files;
                if (!index.TryGetValue(key, out files)) index[key] = files = new List<string>();
                files.Add(file);
            }
            return index;
        }

        private static Object LoadFile(string file)
        {
            Object asset;
            if (cache.TryGetValue(file, out asset)) return asset;
            string extension = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            try
            {
                if (extension == ".prefab" || extension == ".asset")
                {
                    using (JsonDocument document = SerializedFields.Parse(File.ReadAllText(file)))
                    {
                        AssetReader reader = new AssetReader(file);
                        asset = extension == ".prefab" ? reader.ReadPrefab(document.RootElement, name) : reader.ReadAsset(document.RootElement, name);
                    }
                }
                else
                {
                    asset = new TextAsset(File.ReadAllText(file)) { name = name };
                    cache[file] = asset;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Resources: cannot load " + file + ": " + e.Message);
                cache[file] = null;
                return null;
            }
            return asset;
        }

        internal static void Remember(string file, Object asset)
        {
            cache[file] = asset;
        }
    }

    /// Builds prefabs and assets from their JSON and fills what the data leaves unset (see the contract's blank-child rule).
    internal sealed class AssetReader : IReferenceResolver
    {
        private const int blankDepth = 2;
        private const int plainDepth = 8;
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        private static bool scannedFolder;

        private readonly string file;
        private GameObject prefabRoot;

        internal AssetReader(string file)
        {
            this.file = file;
        }

        internal GameObject ReadPrefab(JsonElement json, string name)
        {
            List<KeyValuePair<Object, JsonElement>> fields = new List<KeyValuePair<Object, JsonElement>>();
            prefabRoot = ReadNode(json, null, name, fields);
            Resources.Remember(file, prefabRoot);
            foreach (KeyValuePair<Object, JsonElement> entry in fields)
            {
                if (entry.Value.ValueKind == JsonValueKind.Object) SerializedFields.Apply(entry.Key, entry.Value, this, Unknown(entry.Key));
            }
            foreach (KeyValuePair<Object, JsonElement> entry in fields)
            {
                if (entry.Key is Component c && !(c is Transform)) Fill(c, c.go, 0, 0);
            }
            return prefabRoot;
        }

        internal Object ReadAsset(JsonElement json, string name)
        {
            Type type = FindType(Text(json, "type"));
            if (type == null || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type.IsAbstract)
            {
                throw new InvalidDataException("unknown or unusable asset type '" + Text(json, "type") + "'");
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            Resources.Remember(file, asset);
            JsonElement values;
            if (json.TryGetProperty("fields", out values) && values.ValueKind == JsonValueKind.Object) SerializedFields.Apply(asset, values, this, Unknown(asset));
            Fill(asset, null, 0, 0);
            return asset;
        }

        private GameObject ReadNode(JsonElement json, Transform parent, string fallbackName, List<KeyValuePair<Object, JsonElement>> fields)
        {
            JsonElement components;
            bool hasComponents = json.TryGetProperty("components", out components) && components.ValueKind == JsonValueKind.Array;
            bool rect = parent is RectTransform || (json.TryGetProperty("rect", out JsonElement r) && r.ValueKind == JsonValueKind.True)
                || (hasComponents && components.EnumerateArray().Any(c => Text(c, "type") == "UnityEngine.RectTransform"));
            GameObject go = new GameObject(Text(json, "name") ?? fallbackName, true, rect);
            if ((object)parent != null) go.tr.SetParent(parent, false);
            if (json.TryGetProperty("active", out JsonElement active) && active.ValueKind == JsonValueKind.False) go.SetActive(false);
            if (json.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
            if (Text(json, "tag") != null) go.tag = Text(json, "tag");
            if (json.TryGetProperty("position", out JsonElement position)) go.tr.localPosition = (Vector3)SerializedFields.Read(position, typeof(Vector3), null, null);
            if (json.TryGetProperty("rotation", out JsonElement rotation)) go.tr.localEulerAngles = (Vector3)SerializedFields.Read(rotation, typeof(Vector3), null, null);
            if (json.TryGetProperty("scale", out JsonElement scale)) go.tr.localScale = (Vector3)SerializedFields.Read(scale, typeof(Vector3), null, null);
            if (hasComponents)
            {
                foreach (JsonElement entry in components.EnumerateArray())
                {
                    string typeName = Text(entry, "type");
                    Type type = FindType(typeName);
                    Component c = type == null ? null : typeof(Transform).IsAssignableFrom(type) ? go.tr : go.AddComponent(type);
                    if ((object)c == null)
                    {
                        Debug.LogWarning("Resources: " + file + ": unknown component type '" + typeName + "'");
                        continue;
                    }
                    if (c is Behaviour b && entry.TryGetProperty("enabled", out JsonElement enabled)) b.enabled = enabled.ValueKind != JsonValueKind.False;
                    JsonElement values;
                    entry.TryGetProperty("fields", out values);
                    fields.Add(new KeyValuePair<Object, JsonElement>(c, values));
                }
            }
            if (json.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray()) ReadNode(child, go.tr, "GameObject", fields);
            }
            return go;
        }

        /// "@Path" is another Resources asset; "#a/b" is the object at that path inside this prefab ("#" alone: its root).
        public Object Resolve(string text, Type type)
        {
            if (string.IsNullOrEmpty(text)) return null;
            Object found = null;
            if (text[0] == '@')
            {
                found = Resources.Load(text.Substring(1), type);
            }
            else if (text[0] == '#' && (object)prefabRoot != null)
            {
                string path = text.Substring(1).Trim('/');
                Transform t = path.Length == 0 ? prefabRoot.tr : prefabRoot.tr.Find(path);
                found = (object)t == null ? null : Resources.As(t.go, type);
            }
            if ((object)found == null) Debug.LogWarning("Resources: " + file + ": reference '" + text + "' not found as " + type.Name);
            return found;
        }

        private Action<string> Unknown(Object target)
        {
            return field => Debug.LogWarning("Resources: " + file + ": " + target.GetType().FullName + " has no serialized field '" + field + "'");
        }

        /// Unity's defaults for serialized fields left unset ("" strings, empty arrays, new [Serializable] objects),
        /// plus blank children / blank assets for unset references.
        private void Fill(object target, GameObject owner, int depth, int plain)
        {
            foreach (FieldInfo f in SerializedFields.Of(target.GetType()))
            {
                bool blanks = depth < blankDepth && !f.IsDefined(typeof(HideInInspector), true);
                Type type = f.FieldType;
                object value = f.GetValue(target);
                if (type == typeof(string))
                {
                    if (value == null) f.SetValue(target, "");
                }
                else if (typeof(Object).IsAssignableFrom(type))
                {
                    // An unset reference field within blankDepth levels gets a new blank child
                    // object or a blank asset here; Unity leaves such references null.
                    if (!(Object)value && blanks) f.SetValue(target, Blank(type, f.Name, owner, depth + 1));
                }
                else if (type.IsArray || SerializedFields.IsList(type))
                {
                    Type element = SerializedFields.ElementOf(type);
                    List<object> items = value == null ? new List<object>() : ((System.Collections.IEnumerable)value).Cast<object>().ToList();
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (typeof(Object).IsAssignableFrom(element))
                        {
                            // Null elements of reference arrays and lists are filled with blanks
                            // in the same way, while Unity keeps them null.
                            if (!(Object)items[i] && blanks) items[i] = Blank(element, f.Name + "_" + i, owner, depth + 1);
                        }
                        else if (SerializedFields.IsPlainSerializable(element) && plain < plainDepth)
                        {
                            if (items[i] == null && !element.IsAbstract) items[i] = SerializedFields.Create(element);
                            if (items[i] != null) Fill(items[i], owner, blanks ? depth : blankDepth, plain + 1);
                        }
                    }
                    f.SetValue(target, SerializedFields.MakeCollection(type, element, items));
                }
                else if (SerializedFields.IsPlainSerializable(type) && plain < plainDepth)
                {
                    if (value == null && !type.IsAbstract) f.SetValue(target, value = SerializedFields.Create(type));
                    if (value != null) Fill(value, owner, blanks ? depth : blankDepth, plain + 1);
                }
            }
        }

        /// A blank child named after the field (component or GameObject fields; a blank root when there is no owner) or a blank asset.
        private Object Blank(Type type, string name, GameObject owner, int depth)
        {
            if (type.IsAbstract || type.IsInterface || type == typeof(Object)) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject child = new GameObject(name, true, type == typeof(RectTransform) || (object)owner != null && owner.tr is RectTransform);
                if ((object)owner != null) child.tr.SetParent(owner.tr, false);
                if (type == typeof(GameObject)) return child;
                Component c = typeof(Transform).IsAssignableFrom(type) ? child.tr : child.AddComponent(type);
                if ((object)c != null && !(c is Transform)) Fill(c, child, depth, 0);
                return c;
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            Fill(asset, null, depth, 0);
            return asset;
        }

        private static string Text(JsonElement json, string property)
        {
            if (json.ValueKind != JsonValueKind.Object) return null;
            return json.TryGetProperty(property, out JsonElement value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }

        /// A full type name searched in the loaded assemblies, then in the .dll files beside the application.
        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Type type;
            if (types.TryGetValue(name, out type)) return type;
            type = Search(name);
            if (type == null && !scannedFolder)
            {
                scannedFolder = true;
                foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                {
                    try
                    {
                        Assembly.Load(AssemblyName.GetAssemblyName(dll));
                    }
                    catch (Exception)
                    {
                    }
                }
                type = Search(name);
            }
            types[name] = type;
            return type;
        }

        private static Type Search(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name, false);
                if (type != null) return type;
            }
            return null;
        }
    }
}
