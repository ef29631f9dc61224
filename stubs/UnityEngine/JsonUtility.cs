// Stand-in for Unity engine: JsonUtility with Unity's serialization rules (public and [SerializeField] fields, no properties), on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unity's rules: the fields serialized are instance fields that are public or [SerializeField],
    /// not readonly/const/[NonSerialized], of a serializable type: primitives, string, enums
    /// (written as their number), Unity's value structs, [Serializable] classes and structs, and
    /// one-dimensional arrays or List&lt;T&gt; of those. Properties, dictionaries and engine object
    /// references are skipped. Null strings are written as "", null lists/arrays as [], a null
    /// nested class as its default values. Keys missing from the JSON leave fields untouched.
    /// </summary>
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type t = obj.GetType();
            // Engine objects other than MonoBehaviour and ScriptableObject are not rejected here,
            // while Unity's ToJson throws an ArgumentException for them.
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || t.IsArray || IsList(t))
                throw new ArgumentException("JSON must represent an object type.");
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, t, 0);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            // No check is made here for a type derived from UnityEngine.Object, which Unity's
            // FromJson rejects with an ArgumentException.
            object obj = NewInstance(type);
            FromJsonOverwrite(json, obj, type);
            return obj;
        }

        /// <summary>
        /// Private here, while Unity exposes FromJsonOverwrite(string, object) publicly for filling
        /// an existing object from JSON.
        /// </summary>
        static void FromJsonOverwrite(string json, object obj, Type type)
        {
            if (string.IsNullOrEmpty(json)) return;
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }))
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                ReadFields(doc.RootElement, obj, type);
            }
        }

        #region Type rules
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsLeaf(Type t) => t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr) || t == typeof(string) || t.IsEnum;

        static bool IsComposite(Type t)
        {
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        static bool IsSerializable(Type t)
        {
            if (IsLeaf(t) || IsComposite(t)) return true;
            Type e = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
            return e != null && (IsLeaf(e) || IsComposite(e));
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type t)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(t, out FieldInfo[] cached)) return cached;
                var chain = new List<Type>();
                for (Type b = t; b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType) chain.Insert(0, b);
                var list = new List<FieldInfo>();
                bool builtIn = t.IsValueType && t.Namespace == "UnityEngine";
                foreach (Type b in chain)
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !IsSerializable(f.FieldType)) continue;
                        if (f.IsPublic || builtIn || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
                    }
                return fieldCache[t] = list.ToArray();
            }
        }

        static object NewInstance(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }
        #endregion

        #region Writing
        static void WriteObject(Utf8JsonWriter w, object obj, Type t, int depth)
        {
            w.WriteStartObject();
            if (depth <= MaxDepth)
                foreach (FieldInfo f in Fields(t))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (t == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
            if (t == typeof(float)) { WriteReal(w, (float)v); return; }
            if (t == typeof(double)) { WriteReal(w, (double)v); return; }
            if (t == typeof(ulong)) { w.WriteNumberValue((ulong)v); return; }
            if (t == typeof(char)) { w.WriteNumberValue((char)v); return; }
            if (t.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (t.IsArray || IsList(t))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null)
                    foreach (object item in (IEnumerable)v) WriteValue(w, item, e, depth);
                w.WriteEndArray();
                return;
            }
            WriteObject(w, v ?? NewInstance(t), t, depth);
        }

        static void WriteReal(Utf8JsonWriter w, double d)
        {
            if (double.IsFinite(d)) w.WriteNumberValue(d);
            else w.WriteStringValue(double.IsNaN(d) ? "NaN" : d > 0 ? "Infinity" : "-Infinity");
        }

        static void WriteReal(Utf8JsonWriter w, float f)
        {
            // A whole float such as 1 is written as 1 here, where Unity writes 1.0; both read back
            // as the same value.
            if (float.IsFinite(f)) w.WriteNumberValue(f);
            else WriteReal(w, (double)f);
        }
        #endregion

        #region Reading
        static void ReadFields(JsonElement e, object obj, Type t)
        {
            foreach (FieldInfo f in Fields(t))
                if (e.TryGetProperty(f.Name, out JsonElement value))
                    f.SetValue(obj, ReadValue(value, f.FieldType, f.GetValue(obj)));
        }

        static object ReadValue(JsonElement e, Type t, object current)
        {
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? current : e.GetRawText();
            if (t.IsEnum) return Enum.ToObject(t, e.ValueKind == JsonValueKind.String ? Convert.ToInt64(Enum.Parse(t, e.GetString())) : (long)Number(e));
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.Number && Number(e) != 0;
            if (t == typeof(float)) return (float)Number(e);
            if (t == typeof(double)) return Number(e);
            if (t == typeof(long) && e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out long l)) return l;
            if (t == typeof(ulong) && e.ValueKind == JsonValueKind.Number && e.TryGetUInt64(out ulong ul)) return ul;
            if (t.IsPrimitive) return Convert.ChangeType((long)Number(e), t);
            if (t.IsArray || IsList(t))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new List<object>();
                if (e.ValueKind == JsonValueKind.Array)
                    foreach (JsonElement item in e.EnumerateArray()) items.Add(ReadValue(item, et, et.IsValueType ? Activator.CreateInstance(et) : null));
                if (t.IsArray)
                {
                    Array arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in items) list.Add(item);
                return list;
            }
            if (e.ValueKind != JsonValueKind.Object) return current;
            object target = current ?? NewInstance(t);
            ReadFields(e, target, t);
            return target;
        }

        static double Number(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return 1;
                case JsonValueKind.String:
                    string s = e.GetString();
                    if (s == "Infinity") return double.PositiveInfinity;
                    if (s == "-Infinity") return double.NegativeInfinity;
                    if (s == "NaN") return double.NaN;
                    return double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? d : 0;
                default: return 0;
            }
        }
        #endregion
    }
}
