// Stand-in for UnityEngine.GameObject (the engine is absent): components, a real hierarchy through Transform, activity, tags, layers.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        /// A Resources asset (or a clone under construction): it lives outside the scene and gets no messages.
        internal bool template;
        internal bool destroying;
        private bool selfActive = true;
        private string tagName = "Untagged";

        /// <summary>
        /// Any int is kept as the layer in this stub, whereas Unity only accepts layers 0 to 31 and
        /// logs an error for others.
        /// </summary>
        public int layer;

        public GameObject(string name) : this(name, false, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
            }
        }

        internal GameObject(string name, bool template, bool rect)
        {
            this.name = name;
            this.template = template;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            components.Add(tr);
            if (!template) EngineLoop.objects.Add(this);
        }

        public Transform transform
        {
            get { return tr; }
        }

        public bool activeSelf
        {
            get { return selfActive; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; (object)t != null; t = t.parentTransform)
                {
                    if (!t.go.selfActive || t.go.destroying) return false;
                }
                return true;
            }
        }

        public string tag
        {
            get { return tagName; }
            // Any string is stored as the tag here, whereas Unity throws when the tag is not
            // defined in its Tag Manager.
            set { tagName = value; }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            EngineLoop.RefreshTree(this);
        }

        /// The active object of that name.
        public static GameObject Find(string name)
        {
            // Only exact name matches are found here, whereas Unity's Find treats a name
            // containing '/' as a path through the hierarchy.
            foreach (GameObject go in EngineLoop.objects)
            {
                if (!go.destroyed && go.activeInHierarchy && go.name == name) return go;
            }
            return null;
        }

        /// Calls the method of that name with the value on each script of the object that has it.
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
            {
                // Only scripts that declare a matching method are called, and nothing is reported
                // when none does, whereas Unity's SendMessage by default logs an error when the
                // message has no receiver.
                MethodInfo m = c is MonoBehaviour ? Messages.Find(c.GetType(), methodName, value.GetType()) : null;
                if (m != null) m.Invoke(c, new[] { value });
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (!(tr is RectTransform)) ReplaceTransform(new RectTransform());
                return tr;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return tr;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent: " + type.FullName + " is not a component that can be added");
                return null;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in require.types)
                {
                    if (needed != null && (object)GetComponent(needed) == null) AddComponent(needed);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb && !template) mb.Refresh();
            return c;
        }

        internal void ReplaceTransform(Transform replacement)
        {
            Transform old = tr;
            replacement.go = this;
            replacement.CopyPose(old);
            replacement.parentTransform = old.parentTransform;
            if ((object)old.parentTransform != null)
            {
                List<Transform> siblings = old.parentTransform.children;
                siblings[siblings.IndexOf(old)] = replacement;
            }
            foreach (Transform child in old.children)
            {
                child.parentTransform = replacement;
                replacement.children.Add(child);
            }
            old.children.Clear();
            old.parentTransform = null;
            old.destroyed = true;
            tr = replacement;
            components[0] = replacement;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive, true);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive, false);
        }

        private T[] GetComponentsInChildren<T>(bool includeInactive, bool firstOnly)
        {
            List<T> found = new List<T>();
            if (includeInactive || activeInHierarchy) Collect(this, found, includeInactive, firstOnly);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> found, bool includeInactive, bool firstOnly)
        {
            foreach (Component c in go.components)
            {
                if (c is T t)
                {
                    found.Add(t);
                    if (firstOnly) return;
                }
            }
            foreach (Transform child in go.tr.children)
            {
                if (!includeInactive && !child.go.selfActive) continue;
                Collect(child.go, found, includeInactive, firstOnly);
                if (firstOnly && found.Count > 0) return;
            }
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            for (Transform t = tr; (object)t != null; t = t.parentTransform)
            {
                T found = t.go.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }
    }
}
