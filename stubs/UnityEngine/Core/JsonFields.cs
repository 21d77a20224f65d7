// Stand-in for Unity's native JSON serializer behind JsonUtility (engine not available here): serialized fields by reflection, System.Text.Json underneath.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Converts objects to and from JSON by walking the fields SerializedFields returns and
    /// recursing into nested objects, arrays and lists. It calls the serialization callbacks before
    /// writing and after reading. Reading fills an existing object, so fields absent from the JSON
    /// keep their values, and a field is also looked up under its FormerlySerializedAs names.
    /// </summary>
    internal static class JsonFields
    {
        private static bool IsObjectReference(Type type)
        {
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>) ? type.GetGenericArguments()[0] : type;
            return typeof(Object).IsAssignableFrom(element);
        }

        #region Write

        public static string Write(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            using MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                WriteObject(writer, obj, 0);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private static void WriteObject(Utf8JsonWriter writer, object obj, int depth)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            writer.WriteStartObject();
            foreach (FieldInfo field in SerializedFields.Get(obj.GetType()))
            {
                // Fields holding engine objects, or arrays and lists of them, are left out of both
                // writing and reading here, whereas Unity's JsonUtility writes such a reference as
                // an instance ID.
                if (IsObjectReference(field.FieldType))
                {
                    continue;
                }
                writer.WritePropertyName(field.Name);
                WriteValue(writer, field.GetValue(obj), field.FieldType, depth);
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type.IsEnum)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (type == typeof(float))
            {
                float f = (float)value;
                writer.WriteNumberValue(float.IsFinite(f) ? f : 0f);
            }
            else if (type == typeof(double))
            {
                double d = (double)value;
                writer.WriteNumberValue(double.IsFinite(d) ? d : 0d);
            }
            else if (type == typeof(ulong))
            {
                writer.WriteNumberValue((ulong)value);
            }
            else if (type == typeof(decimal))
            {
                writer.WriteNumberValue((decimal)value);
            }
            else if (type == typeof(char))
            {
                writer.WriteNumberValue((char)value);
            }
            else if (type.IsPrimitive)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (type.IsArray || value is IList || (value == null && typeof(IList).IsAssignableFrom(type)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IList)value)
                    {
                        WriteValue(writer, item, element, depth + 1);
                    }
                }
                writer.WriteEndArray();
            }
            else if (depth < 10)
            {
                WriteObject(writer, value ?? SerializedFields.CreateRaw(type), depth + 1);
            }
            else
            {
                writer.WriteNullValue();
            }
        }

        #endregion

        #region Read

        public static object Read(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            object target = SerializedFields.CreateRaw(type);
            Overwrite(json, target);
            SerializedFields.FillNulls(target);
            return target;
        }

        public static void Overwrite(string json, object target)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            JsonNode node = JsonNode.Parse(json, null, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            if (!(node is JsonObject obj))
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
            ReadObject(obj, target);
        }

        private static void ReadObject(JsonObject obj, object target)
        {
            foreach (FieldInfo field in SerializedFields.Get(target.GetType()))
            {
                JsonNode value;
                if (!obj.TryGetPropertyValue(field.Name, out value))
                {
                    bool found = false;
                    foreach (FormerlySerializedAsAttribute former in field.GetCustomAttributes<FormerlySerializedAsAttribute>())
                    {
                        if (obj.TryGetPropertyValue(former.oldName, out value))
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        continue;
                    }
                }
                if (value == null || IsObjectReference(field.FieldType))
                {
                    continue;
                }
                field.SetValue(target, ReadValue(value, field.FieldType, field.GetValue(target)));
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        private static object ReadValue(JsonNode node, Type type, object existing)
        {
            if (node == null)
            {
                return existing;
            }
            if (type == typeof(string))
            {
                return node is JsonValue ? node.ToString() : existing;
            }
            if (type.IsEnum)
            {
                JsonElement element = node.GetValue<JsonElement>();
                return element.ValueKind == JsonValueKind.String ? Enum.Parse(type, element.GetString(), true) : Enum.ToObject(type, element.GetInt64());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                JsonElement element = node.GetValue<JsonElement>();
                switch (element.ValueKind)
                {
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        return Convert.ChangeType(element.GetBoolean(), type);
                    case JsonValueKind.String:
                        return Convert.ChangeType(element.GetString(), type, System.Globalization.CultureInfo.InvariantCulture);
                    default:
                        if (type == typeof(bool))
                        {
                            return element.GetDouble() != 0d;
                        }
                        if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                        {
                            return Convert.ChangeType(element.GetDouble(), type);
                        }
                        return Convert.ChangeType(element.TryGetInt64(out long l) ? l : (long)element.GetDouble(), type);
                }
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)))
            {
                if (!(node is JsonArray array))
                {
                    return existing;
                }
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList result = type.IsArray ? Array.CreateInstance(element, array.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < array.Count; i++)
                {
                    object item = ReadValue(array[i], element, SerializedFields.CreateEmpty(element));
                    if (type.IsArray)
                    {
                        result[i] = item;
                    }
                    else
                    {
                        result.Add(item);
                    }
                }
                return result;
            }
            if (node is JsonObject obj)
            {
                object target = existing ?? SerializedFields.CreateRaw(type);
                ReadObject(obj, target);
                return target;
            }
            return existing;
        }

        #endregion
    }
}
