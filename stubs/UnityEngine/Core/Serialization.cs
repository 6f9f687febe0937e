// Stand-in for Unity's serializer (the engine is absent): which fields are serialized, JSON to fields and back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// Resolves the strings that stand for object references ("@asset", "#child/path") while reading JSON.
    internal interface IReferenceResolver
    {
        Object Resolve(string text, Type type);
    }

    /// Unity's serialization rules: the fields it stores and how JSON maps onto them (shared by JsonUtility and Resources).
    internal static class SerializedFields
    {
        private static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        private static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        internal static JsonDocument Parse(string json)
        {
            return JsonDocument.Parse(json, options);
        }

        /// Public or [SerializeField] instance fields of a serializable type, base class first.
        internal static FieldInfo[] Of(Type type)
        {
            FieldInfo[] fields;
            if (cache.TryGetValue(type, out fields)) return fields;
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
            List<FieldInfo> list = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (IsSerializable(f.FieldType)) list.Add(f);
                }
            }
            fields = list.ToArray();
            cache[type] = fields;
            return fields;
        }

        internal static FieldInfo Find(Type type, string name)
        {
            foreach (FieldInfo f in Of(type))
            {
                if (f.Name == name) return f;
            }
            return null;
        }

        internal static bool IsSerializable(Type type)
        {
            if (type.IsArray) return type.GetArrayRank() == 1 && IsElement(type.GetElementType());
            if (IsList(type)) return IsElement(type.GetGenericArguments()[0]);
            return IsElement(type);
        }

        private static bool IsElement(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsValueType) return type.IsDefined(typeof(SerializableAttribute), false) && !IsSystem(type);
            return IsPlainSerializable(type);
        }

        internal static bool IsPlainSerializable(Type type)
        {
            return type.IsClass && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                && type.IsDefined(typeof(SerializableAttribute), false) && !IsSystem(type);
        }

        private static bool IsSystem(Type type)
        {
            return type.Assembly == typeof(object).Assembly || (type.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
        }

        internal static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        internal static Type ElementOf(Type type)
        {
            return type.IsArray ? type.GetElementType() : IsList(type) ? type.GetGenericArguments()[0] : null;
        }

        internal static object Create(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            return Activator.CreateInstance(type, true);
        }

        /// Writes the JSON object's members onto the target's serialized fields (or, for engine parts, public properties).
        internal static void Apply(object target, JsonElement json, IReferenceResolver resolver, Action<string> unknown)
        {
            Type type = target.GetType();
            foreach (JsonProperty p in json.EnumerateObject())
            {
                FieldInfo f = Find(type, p.Name);
                if (f != null)
                {
                    f.SetValue(target, Read(p.Value, f.FieldType, f.GetValue(target), resolver));
                    continue;
                }
                // Setting public properties goes beyond Unity, whose serializer writes only
                // serialized fields. Here it happens only when an unknown-field callback is given,
                // which is the case for top-level component and asset data.
                PropertyInfo property = unknown == null ? null : type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(target, Read(p.Value, property.PropertyType, null, resolver));
                }
                else if (unknown != null)
                {
                    unknown(p.Name);
                }
            }
        }

        internal static object Read(JsonElement e, Type type, object existing, IReferenceResolver resolver)
        {
            if (e.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : e.ValueKind == JsonValueKind.True;
            if (type.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.String) return Enum.Parse(type, e.GetString(), true);
                return Enum.ToObject(type, e.TryGetInt64(out long n) ? n : (long)e.GetDouble());
            }
            if (type.IsPrimitive || type == typeof(decimal)) return ReadNumber(e, type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (e.ValueKind == JsonValueKind.String && resolver != null) return resolver.Resolve(e.GetString(), type);
                return existing;
            }
            Type element = ElementOf(type);
            if (element != null)
            {
                List<object> items = new List<object>();
                if (e.ValueKind == JsonValueKind.Number)
                {
                    for (int i = 0; i < e.GetInt32(); i++) items.Add(element.IsValueType ? Activator.CreateInstance(element) : null);
                }
                else if (e.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement item in e.EnumerateArray()) items.Add(Read(item, element, null, resolver));
                }
                return MakeCollection(type, element, items);
            }
            object instance = existing ?? Create(type);
            if (e.ValueKind == JsonValueKind.Object)
            {
                Apply(instance, e, resolver, null);
            }
            else if (e.ValueKind == JsonValueKind.Array)
            {
                FieldInfo[] fields = Of(type);
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray())
                {
                    if (i >= fields.Length) break;
                    fields[i].SetValue(instance, Read(item, fields[i].FieldType, null, resolver));
                    i++;
                }
            }
            return instance;
        }

        internal static object MakeCollection(Type type, Type element, IList<object> items)
        {
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            IList list = (IList)Activator.CreateInstance(type);
            foreach (object item in items) list.Add(item);
            return list;
        }

        private static object ReadNumber(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.String)
            {
                string s = e.GetString();
                if (type == typeof(char)) return s.Length > 0 ? s[0] : '\0';
                return Convert.ChangeType(double.Parse(s, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            }
            if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) return Convert.ChangeType(e.ValueKind == JsonValueKind.True ? 1 : 0, type);
            if (type == typeof(float)) return (float)e.GetDouble();
            if (type == typeof(double)) return e.GetDouble();
            if (type == typeof(decimal)) return e.GetDecimal();
            if (type == typeof(char)) return (char)e.GetInt32();
            if (type == typeof(ulong)) return e.TryGetUInt64(out ulong u) ? u : (ulong)e.GetDouble();
            long n = e.TryGetInt64(out long l) ? l : (long)Math.Truncate(e.GetDouble());
            return Convert.ChangeType(n, type, CultureInfo.InvariantCulture);
        }

        internal static void Write(StringBuilder sb, object value, Type type, bool pretty, int depth)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
            {
                WriteScalar(sb, value, type);
                return;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = value as Object;
                sb.Append("{\"instanceID\":").Append(o ? o.GetInstanceID() : 0).Append('}');
                return;
            }
            Type element = ElementOf(type);
            if (element != null)
            {
                sb.Append('[');
                int i = 0;
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        if (i++ > 0) sb.Append(',');
                        NewLine(sb, pretty, depth + 1);
                        Write(sb, item, element, pretty, depth + 1);
                    }
                }
                if (i > 0) NewLine(sb, pretty, depth);
                sb.Append(']');
                return;
            }
            if (value == null) value = Create(type);
            sb.Append('{');
            int count = 0;
            foreach (FieldInfo f in Of(value.GetType()))
            {
                if (count++ > 0) sb.Append(',');
                NewLine(sb, pretty, depth + 1);
                WriteString(sb, f.Name);
                sb.Append(pretty ? ": " : ":");
                Write(sb, f.GetValue(value), f.FieldType, pretty, depth + 1);
            }
            if (count > 0) NewLine(sb, pretty, depth);
            sb.Append('}');
        }

        private static void NewLine(StringBuilder sb, bool pretty, int depth)
        {
            if (pretty) sb.Append('\n').Append(' ', depth * 4);
        }

        private static void WriteScalar(StringBuilder sb, object value, Type type)
        {
            if (type == typeof(string))
            {
                WriteString(sb, (string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (type.IsEnum)
            {
                sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            }
            else if (type == typeof(float) || type == typeof(double))
            {
                string s = type == typeof(float) ? ((float)value).ToString("R", CultureInfo.InvariantCulture) : ((double)value).ToString("R", CultureInfo.InvariantCulture);
                if (s.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0) s += ".0";
                sb.Append(s);
            }
            else if (type == typeof(char))
            {
                sb.Append(((int)(char)value).ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
