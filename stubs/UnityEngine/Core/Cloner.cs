// Stand-in for what UnityEngine.Object.Instantiate does inside the engine: cloning a hierarchy or an asset with its fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// How a field's value is carried over to the clone.
        private enum Kind
        {
            Skip,       // kept as the clone's constructor left it (delegates, runtime helpers, non-serializable classes)
            Value,      // primitives, strings, enums, structs
            Reference,  // UnityEngine.Object: redirected into the clone when it points inside the original
            Array,
            List,
            Plain,      // [Serializable] class: deep-copied
            Dynamic     // object or interface: decided by the value
        }

        private sealed class FieldCopy
        {
            internal FieldInfo field;
            internal Kind kind;
        }

        private static readonly Dictionary<Type, FieldCopy[]> fieldCache = new Dictionary<Type, FieldCopy[]>();
        private static readonly Dictionary<Type, Kind> kindCache = new Dictionary<Type, Kind>();
        private static readonly HashSet<Type> coreTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(GameObject)
        };

        internal static Object Clone(Object original, Transform parent, bool worldStays, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if ((object)source == null)
            {
                Object copy = (Object)Create(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(source, map, pairs);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs) CopyFields(pair.Key, pair.Value, map);

            Transform t = clone.tr;
            if (hasPose)
            {
                t.SetParent(parent, false);
                t.position = position;
                t.rotation = rotation;
            }
            else if ((object)parent == null || worldStays)
            {
                t.localPosition = source.tr.position;
                t.localRotation = source.tr.rotation;
                t.SetParent(parent, true);
            }
            else
            {
                t.SetParent(parent, false);
            }
            MakeLive(clone);
            EngineLoop.RefreshTree(clone);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject clone = new GameObject(source.name, true, source.tr is RectTransform);
            map[source] = clone;
            map[source.tr] = clone.tr;
            clone.tag = source.tag;
            clone.layer = source.layer;
            if (!source.activeSelf) clone.SetActive(false);
            clone.tr.CopyPose(source.tr);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Create(c.GetType());
                copy.go = clone;
                clone.components.Add(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in source.tr.children)
            {
                GameObject childClone = CloneTree(child.go, map, pairs);
                childClone.tr.parentTransform = clone.tr;
                clone.tr.children.Add(childClone.tr);
            }
            return clone;
        }

        internal static void MakeLive(GameObject go)
        {
            go.template = false;
            EngineLoop.objects.Add(go);
            foreach (Transform child in go.tr.children) MakeLive(child.go);
        }

        private static object Create(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldCopy f in FieldsOf(source.GetType()))
            {
                object value = f.field.GetValue(source);
                object copy;
                if (TryCopy(value, f.kind, f.field.FieldType, map, out copy)) f.field.SetValue(target, copy);
            }
        }

        private static bool TryCopy(object value, Kind kind, Type declared, Dictionary<object, object> map, out object copy)
        {
            copy = null;
            if (kind == Kind.Skip) return false;
            if (value == null) return true;
            // A field declared as object or as an interface is copied according to the type of its
            // current value. Unity does not serialize such fields without SerializeReference, so
            // its Instantiate leaves them at their initial values.
            if (kind == Kind.Dynamic)
            {
                kind = KindOf(value.GetType());
                if (kind == Kind.Skip || kind == Kind.Dynamic) return false;
                declared = value.GetType();
            }
            switch (kind)
            {
                case Kind.Value:
                    copy = value;
                    return true;
                case Kind.Reference:
                    object mapped;
                    copy = map.TryGetValue(value, out mapped) ? mapped : value;
                    return true;
                case Kind.Array:
                {
                    Array source = (Array)value;
                    Type element = declared.GetElementType();
                    Kind elementKind = KindOf(element);
                    Array result = Array.CreateInstance(element, source.Length);
                    for (int i = 0; i < source.Length; i++)
                    {
                        object item;
                        if (!TryCopy(source.GetValue(i), elementKind, element, map, out item)) return false;
                        result.SetValue(item, i);
                    }
                    copy = result;
                    return true;
                }
                case Kind.List:
                {
                    IList source = (IList)value;
                    Type element = declared.GetGenericArguments()[0];
                    Kind elementKind = KindOf(element);
                    IList result = (IList)Activator.CreateInstance(declared);
                    foreach (object entry in source)
                    {
                        object item;
                        if (!TryCopy(entry, elementKind, element, map, out item)) return false;
                        result.Add(item);
                    }
                    copy = result;
                    return true;
                }
                case Kind.Plain:
                {
                    object existing;
                    // A plain object reached twice within one clone is copied once and then
                    // shared, so reference identity is kept. Unity serializes such classes inline
                    // unless SerializeReference is used, so shared references come back as
                    // separate copies.
                    if (map.TryGetValue(value, out existing))
                    {
                        copy = existing;
                        return true;
                    }
                    copy = Create(value.GetType());
                    map[value] = copy;
                    CopyFields(value, copy, map);
                    return true;
                }
            }
            return false;
        }

        private static FieldCopy[] FieldsOf(Type type)
        {
            FieldCopy[] fields;
            if (fieldCache.TryGetValue(type, out fields)) return fields;
            List<FieldCopy> list = new List<FieldCopy>();
            // Every instance field of a copyable type is carried over, including private fields
            // without SerializeField and fields marked NonSerialized. Unity's Instantiate copies
            // only serialized fields and leaves the rest as the constructor and field initializers
            // set them.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object) && !coreTypes.Contains(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    Kind kind = KindOf(f.FieldType);
                    if (kind != Kind.Skip) list.Add(new FieldCopy { field = f, kind = kind });
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        private static Kind KindOf(Type type)
        {
            Kind kind;
            if (kindCache.TryGetValue(type, out kind)) return kind;
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsPointer || type.IsByRef) kind = Kind.Skip;
            else if (type.IsValueType || type == typeof(string)) kind = Kind.Value;
            else if (typeof(Object).IsAssignableFrom(type)) kind = Kind.Reference;
            else if (type.IsArray) kind = type.GetArrayRank() == 1 && KindOf(type.GetElementType()) != Kind.Skip ? Kind.Array : Kind.Skip;
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) kind = KindOf(type.GetGenericArguments()[0]) != Kind.Skip ? Kind.List : Kind.Skip;
            else if (type == typeof(object) || type.IsInterface) kind = Kind.Dynamic;
            else if (SerializedFields.IsPlainSerializable(type)) kind = Kind.Plain;
            else kind = Kind.Skip;
            kindCache[type] = kind;
            return kind;
        }
    }
}
