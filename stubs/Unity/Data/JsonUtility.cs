// Stands in for Unity's JsonUtility (Unity's field rules, written and read by hand with System.Text.Json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const int MaxDepth = 10;
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Objects written as {"instanceID":n}, so that reading them back in this run finds them again.
        private static readonly Dictionary<int, WeakReference<Object>> _written = new Dictionary<int, WeakReference<Object>>();

        // Called by Engine.Reset: as after a restart, ids written before are not found again.
        internal static void ResetWritten()
        {
            _written.Clear();
        }

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return "";
            JsonWriterOptions options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                WriteFields(writer, obj, 0);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
                throw new ArgumentException("objectToOverwrite is null");
            if (string.IsNullOrEmpty(json))
                return;
            JsonDocument document;
            try
            {
                document = JsonDocument.Parse(json);
            }
            catch (JsonException e)
            {
                // The text after the prefix is System.Text.Json's own message, so it reads
                // differently from Unity's parse errors, although both raise an ArgumentException
                // that starts with "JSON parse error: ".
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            using (document)
                ReadFields(document.RootElement, objectToOverwrite, null, 0);
        }

        // Fills obj's serialized fields from a JSON object; a string in a UnityEngine.Object field is given to resolve (data files).
        internal static void ReadFields(JsonElement json, object obj, Func<string, Type, Object> resolve, int depth)
        {
            if (json.ValueKind != JsonValueKind.Object)
                return;
            foreach (FieldInfo field in SerializedFields(obj.GetType()))
            {
                if (json.TryGetProperty(field.Name, out JsonElement value))
                    field.SetValue(obj, ReadValue(value, field.FieldType, field.GetValue(obj), resolve, depth + 1));
            }
        }

        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            if (type == null || type == typeof(object) || type == typeof(ValueType))
                return fields;
            if (type.BaseType != null)
                fields.AddRange(SerializedFields(type.BaseType));
            foreach (FieldInfo field in type.GetFields(Declared))
            {
                if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute)))
                    continue;
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField)))
                    continue;
                if (IsSerializable(field.FieldType, false))
                    fields.Add(field);
            }
            return fields;
        }

        private static bool IsSerializable(Type type, bool isElement)
        {
            if (type.IsPrimitive)
                return type != typeof(IntPtr) && type != typeof(UIntPtr);
            if (type == typeof(string) || type.IsEnum || typeof(Object).IsAssignableFrom(type))
                return true;
            if (type.IsArray)
                return !isElement && type.GetArrayRank() == 1 && IsSerializable(type.GetElementType(), true);
            if (IsList(type))
                return !isElement && IsSerializable(type.GetGenericArguments()[0], true);
            if (type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(type))
                return false;
            if (type.IsValueType && type.Assembly == typeof(Object).Assembly)
                return true;
            if (type.Namespace != null && type.Namespace.StartsWith("System"))
                return false;
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static void WriteFields(Utf8JsonWriter writer, object obj, int depth)
        {
            writer.WriteStartObject();
            if (depth <= MaxDepth)
            {
                foreach (FieldInfo field in SerializedFields(obj.GetType()))
                {
                    writer.WritePropertyName(field.Name);
                    WriteValue(writer, field.GetValue(obj), field.FieldType, depth + 1);
                }
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            if (type == typeof(string))
                writer.WriteStringValue((string)value ?? "");
            else if (type == typeof(bool))
                writer.WriteBooleanValue((bool)value);
            else if (type == typeof(float) || type == typeof(double))
            {
                double d = Convert.ToDouble(value);
                if (double.IsNaN(d) || double.IsInfinity(d))
                    writer.WriteNumberValue(0);
                else if (type == typeof(float))
                    writer.WriteNumberValue((float)value);
                else
                    writer.WriteNumberValue(d);
            }
            else if (type.IsEnum)
                writer.WriteNumberValue(Convert.ToInt64(value));
            else if (type.IsPrimitive)
                writer.WriteNumberValue(Convert.ToInt64(value));
            else if (typeof(Object).IsAssignableFrom(type))
            {
                Object reference = (Object)value;
                int id = 0;
                if (reference != null)
                {
                    id = reference._id;
                    _written[id] = new WeakReference<Object>(reference);
                }
                writer.WriteStartObject();
                writer.WriteNumber("instanceID", id);
                writer.WriteEndObject();
            }
            else if (type.IsArray || IsList(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IList)value)
                        WriteValue(writer, item, element, depth);
                }
                writer.WriteEndArray();
            }
            else
                WriteFields(writer, value ?? UnityStandIn.Engine.New(type), depth);
        }

        private static object ReadValue(JsonElement json, Type type, object current, Func<string, Type, Object> resolve, int depth)
        {
            try
            {
                if (type == typeof(string))
                    return json.ValueKind == JsonValueKind.String ? json.GetString() : json.ValueKind == JsonValueKind.Null ? "" : json.GetRawText();
                if (type == typeof(bool))
                    return json.ValueKind == JsonValueKind.True || (json.ValueKind == JsonValueKind.Number && json.GetDouble() != 0);
                if (type.IsEnum)
                {
                    if (json.ValueKind == JsonValueKind.String)
                        return Enum.Parse(type, json.GetString(), true);
                    return Enum.ToObject(type, json.GetInt64());
                }
                if (type.IsPrimitive)
                {
                    if (type == typeof(float) || type == typeof(double))
                        return Convert.ChangeType(json.GetDouble(), type);
                    return Convert.ChangeType(json.TryGetInt64(out long whole) ? whole : (long)json.GetDouble(), type);
                }
                if (typeof(Object).IsAssignableFrom(type))
                    return ReadReference(json, type, resolve);
                if (type.IsArray || IsList(type))
                {
                    if (json.ValueKind != JsonValueKind.Array)
                        return current;
                    Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    IList old = current as IList;
                    IList list = type.IsArray ? Array.CreateInstance(element, json.GetArrayLength()) : (IList)Activator.CreateInstance(type);
                    int i = 0;
                    foreach (JsonElement item in json.EnumerateArray())
                    {
                        object previous = old != null && i < old.Count ? old[i] : null;
                        object value = ReadValue(item, element, previous, resolve, depth);
                        if (type.IsArray)
                            list[i] = value;
                        else
                            list.Add(value);
                        i++;
                    }
                    return list;
                }
                if (json.ValueKind != JsonValueKind.Object || depth > MaxDepth)
                    return current;
                object target = current ?? UnityStandIn.Engine.New(type);
                ReadFields(json, target, resolve, depth);
                return target;
            }
            catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is OverflowException || e is ArgumentException)
            {
                return current;
            }
        }

        private static Object ReadReference(JsonElement json, Type type, Func<string, Type, Object> resolve)
        {
            if (json.ValueKind == JsonValueKind.String && resolve != null)
                return resolve(json.GetString(), type);
            if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty("instanceID", out JsonElement id))
            {
                if (_written.TryGetValue(id.GetInt32(), out WeakReference<Object> weak) && weak.TryGetTarget(out Object found)
                    && found != null && type.IsInstanceOfType(found))
                    return found;
            }
            return null;
        }
    }
}
