// Stand-in for Unity's JsonUtility (UnityEngine): fields by Unity's serialization rules (see
// Serializer), written and read with System.Text.Json. Enums as numbers (names also read), null
// strings/arrays/[Serializable] objects written as ""/[]/default objects, Objects as {"instanceID":n}
// and not read back, except a string, read as a Resources path. Malformed JSON throws ArgumentException.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using (var ms = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    WriteObject(w, obj, 0);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        /// <summary>
        /// A top-level array or primitive type is read here, while Unity throws ArgumentException
        /// unless the JSON represents an object type.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(MonoBehaviour).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            using (var doc = Parse(json))
                return Read(doc.RootElement, type, null, 0);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            using (var doc = Parse(json))
                if (doc.RootElement.ValueKind == JsonValueKind.Object) ReadFields(doc.RootElement, objectToOverwrite, 0);
        }

        static JsonDocument Parse(string json)
        {
            try { return JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        // ---- writing ----
        static bool Writable(Type t) => Serializer.IsSerializable(t) || t.IsValueType;

        static void WriteObject(Utf8JsonWriter w, object o, int depth)
        {
            w.WriteStartObject();
            if (depth <= 10)
                foreach (var f in Serializer.Fields(o.GetType()))
                {
                    if (!Writable(f.FieldType)) continue;
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(o), f.FieldType, depth + 1);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", Object.Alive(v as Object) ? ((Object)v).GetInstanceID() : 0);
                w.WriteEndObject();
                return;
            }
            if (v == null)
            {
                if (t == typeof(string)) w.WriteStringValue("");
                else if (Serializer.Element(t) != null) { w.WriteStartArray(); w.WriteEndArray(); }
                else if (depth <= 10) WriteObject(w, Serializer.Create(t), depth);
                else w.WriteNullValue();
                return;
            }
            if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            switch (v)
            {
                case string s: w.WriteStringValue(s); return;
                case bool b: w.WriteBooleanValue(b); return;
                case float f: if (float.IsNaN(f) || float.IsInfinity(f)) w.WriteStringValue(f.ToString(System.Globalization.CultureInfo.InvariantCulture)); else w.WriteNumberValue(f); return;
                case double d: if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteStringValue(d.ToString(System.Globalization.CultureInfo.InvariantCulture)); else w.WriteNumberValue(d); return;
                case char c: w.WriteNumberValue(c); return;
                case ulong ul: w.WriteNumberValue(ul); return;
            }
            if (t.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            var e = Serializer.Element(t);
            if (e != null)
            {
                w.WriteStartArray();
                foreach (var x in (IEnumerable)v) WriteValue(w, x, e, depth + 1);
                w.WriteEndArray();
                return;
            }
            WriteObject(w, v, depth);
        }

        // ---- reading ----
        static void ReadFields(JsonElement e, object o, int depth)
        {
            foreach (var f in Serializer.Fields(o.GetType()))
                if (Writable(f.FieldType) && e.TryGetProperty(f.Name, out var p))
                    f.SetValue(o, Read(p, f.FieldType, f.GetValue(o), depth + 1));
        }

        // The value of `e` as type t; `existing` where the JSON does not fit (or t is an Object).
        static object Read(JsonElement e, Type t, object existing, int depth)
        {
            try
            {
                // Stand-in convention: a string where an Object goes is a Resources path (e.g. "DTs/DT 3").
                if (typeof(Object).IsAssignableFrom(t)) return e.ValueKind == JsonValueKind.String ? Resources.Load(e.GetString(), t) : existing;
                if (depth > 10) return existing;
                if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? null : existing;
                if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True ? true : e.ValueKind == JsonValueKind.False ? false : e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : existing;
                if (t.IsEnum)
                {
                    if (e.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, e.GetInt64());
                    if (e.ValueKind == JsonValueKind.String) return Enum.Parse(t, e.GetString(), true);
                    return existing;
                }
                if (t.IsPrimitive)
                {
                    if (e.ValueKind == JsonValueKind.String)
                        return Convert.ChangeType(double.Parse(e.GetString(), System.Globalization.CultureInfo.InvariantCulture), t);
                    if (e.ValueKind != JsonValueKind.Number) return existing;
                    if (t == typeof(float)) return e.GetSingle();
                    if (t == typeof(double)) return e.GetDouble();
                    if (t == typeof(ulong)) return e.GetUInt64();
                    return Convert.ChangeType(e.TryGetInt64(out long l) ? l : (long)e.GetDouble(), t);
                }
                var elem = Serializer.Element(t);
                if (elem != null)
                {
                    if (e.ValueKind != JsonValueKind.Array) return existing;
                    var items = new ArrayList();
                    foreach (var x in e.EnumerateArray()) items.Add(Read(x, elem, null, depth + 1) ?? (elem.IsValueType ? Activator.CreateInstance(elem) : null));
                    if (t.IsArray) return items.ToArray(elem);
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var x in items) list.Add(x);
                    return list;
                }
                if (e.ValueKind != JsonValueKind.Object) return existing;
                object o = existing ?? Serializer.Create(t);
                ReadFields(e, o, depth);
                return o;
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException || ex is ArgumentException) { return existing; }
        }
    }
}
