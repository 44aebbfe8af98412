// Stand-in for UnityEngine.Resources and JsonUtility (Unity engine), over files. A Resources folder
// is Resources/<path> under the data folder (PlayerLoop.DataFolder), one JSON file per asset.
// JsonUtility reads and writes the serialized fields (public or [SerializeField]) as Unity's does.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Serializer.LoadAll<T>(Path.Combine(Serializer.DataFolder, "Resources", path));
        }

        // Nothing is held that is not in use.
        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unlike Unity's, which unloads assets nothing references over later frames, this
            // frees nothing and hands back an operation that is already complete.
            var operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }
    }

    public static class JsonUtility
    {
        // An empty text gives null (default), as in Unity; bad JSON throws ArgumentException.
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return default(T);
            try
            {
                using (var document = JsonDocument.Parse(json))
                {
                    // Unity's FromJson throws for a MonoBehaviour or ScriptableObject type; this
                    // stub creates any type, even through a non-public constructor, and fills it.
                    var instance = Activator.CreateInstance(typeof(T), true);
                    Serializer.Populate(instance, document.RootElement);
                    return (T)instance;
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        // Sets the serialized fields the JSON names on an existing object (a script or asset too).
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            try
            {
                using (var document = JsonDocument.Parse(json))
                    Serializer.Populate(objectToOverwrite, document.RootElement);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        /// <summary>
        /// Unity's JsonUtility also has a ToJson overload with a prettyPrint flag; this stub writes
        /// compact JSON only.
        /// </summary>
        public static string ToJson(object obj)
        {
            if (obj == null)
                return "";
            var builder = new StringBuilder();
            Write(builder, obj, 0);
            return builder.ToString();
        }

        static void Write(StringBuilder builder, object value, int depth)
        {
            if (value == null)
            {
                builder.Append("null");
                return;
            }
            var type = value.GetType();
            if (value is string)
                builder.Append(JsonSerializer.Serialize((string)value));
            else if (value is bool)
                builder.Append((bool)value ? "true" : "false");
            else if (type.IsEnum)
                builder.Append(System.Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
            else if (value is float)
                builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            else if (value is double)
                builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            else if (type.IsPrimitive || value is decimal)
                builder.Append(System.Convert.ToString(value, CultureInfo.InvariantCulture));
            else if (value is Object)
                builder.Append("{\"instanceID\":").Append(value.GetHashCode()).Append('}');
            else if (value is IList)
            {
                builder.Append('[');
                var first = true;
                foreach (var item in (IList)value)
                {
                    if (!first)
                        builder.Append(',');
                    first = false;
                    Write(builder, item, depth + 1);
                }
                builder.Append(']');
            }
            else
            {
                builder.Append('{');
                var first = true;
                foreach (var field in Serializer.SerializedFields(type))
                {
                    var fieldValue = field.GetValue(value);
                    if (fieldValue == null && depth >= 7)
                        continue;
                    if (!first)
                        builder.Append(',');
                    first = false;
                    builder.Append(JsonSerializer.Serialize(field.Name)).Append(':');
                    if (fieldValue == null && field.FieldType == typeof(string))
                        fieldValue = "";
                    else if (fieldValue == null && typeof(IList).IsAssignableFrom(field.FieldType))
                        fieldValue = new object[0];
                    else if (fieldValue == null && !typeof(Object).IsAssignableFrom(field.FieldType) && field.FieldType.GetConstructor(Type.EmptyTypes) != null)
                        fieldValue = Activator.CreateInstance(field.FieldType);
                    Write(builder, fieldValue, depth + 1);
                }
                builder.Append('}');
            }
        }
    }
}
