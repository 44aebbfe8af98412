/*
 * Turns object graphs into JSON text and back. Writing runs ToJson into Write, which recurses
 * through members, dictionaries and lists, passing the type each value is held under so that Write
 * can tell when to add "$type". Reading runs in two passes: Parse turns the text into plain
 * dictionaries, lists and values, and Convert then builds the target type from them, going through
 * ConvertList, ConvertObject and Populate. Both directions share the per-type member lists cached
 * in members, which is why they read and write the same set of names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Dorlezo.GameMath;
using NordeVex.Encryption;
using JsonReader = global::LitJson.JsonReader;
using JsonToken = global::LitJson.JsonToken;
using JsonWriter = global::LitJson.JsonWriter;

namespace Dorlezo.Util.LitJson
{
    /// <summary>
    /// Maps objects to JSON and back through the LitJson reader and writer. An object is written
    /// with its public fields, its public-get properties that can also be set (by any setter), and
    /// the non-public fields and properties marked SerializeField (this one or Unity's); members
    /// marked DontSerialize, static members and delegates are left out. A value whose type differs
    /// from the type it is held under carries its type in "$type", so a subclass comes back as
    /// itself. Loading sets members through non-public setters, creates objects without a public
    /// constructor, fills in place an object a member already holds, and calls Construct on each
    /// Constructible once its members are set.
    /// </summary>
    public static class JsonMapper
    {
        /// <summary>
        /// Write adds this key only in the object branch, where the runtime type differs from the
        /// held type. On reading, Convert checks it for object targets, ConvertObject uses it to
        /// choose the type to build, and Populate uses it to decide whether to replace a member
        /// instead of filling it.
        /// </summary>
        private const string TYPE_PROPERTY = "$type";
        /// <summary>
        /// Only writing counts depth: it starts at 0 and throws once a value sits 65 levels deep,
        /// which is how a reference cycle shows up instead of recursing forever.
        /// </summary>
        private const int MAX_DEPTH = 64;

        /// <summary>
        /// Filled once per type inside Members, under a lock on this dictionary, so concurrent
        /// calls share one list per type.
        /// </summary>
        private static readonly Dictionary<Type, List<MemberInfo>> members = new Dictionary<Type, List<MemberInfo>>();

        public static string ToJson(object value)
        {
            var writer = new JsonWriter();
            // The root's held type is its own runtime type, so the root itself never gets "$type";
            // a null root becomes JSON null.
            Write(writer, value, value == null ? typeof(object) : value.GetType(), 0);
            return writer.ToString();
        }

        public static T ToObject<T>(string json)
        {
            return (T)ToObject(json, typeof(T));
        }

        public static object ToObject(string json, Type type)
        {
            // Empty input parses to null, which Convert turns into null or the value type's
            // default.
            return Convert(Parse(json), type);
        }

        /// <summary>
        /// Sets the members of an existing object from the JSON; members the JSON lacks keep their
        /// values.
        /// </summary>
        internal static void Populate(object target, string json)
        {
            // A top-level array or plain value is ignored, leaving the target unchanged.
            var node = Parse(json) as Dictionary<string, object>;
            if (node != null)
                Populate(target, node);
        }

        #region Writing

        private static void Write(JsonWriter writer, object value, Type declared, int depth)
        {
            if (depth > MAX_DEPTH)
                throw new InvalidOperationException("JSON nesting too deep, is there a cycle? At " + declared);

            if (value == null)
            {
                // The cast picks the string overload, which writes JSON null.
                writer.Write((string)null);
                return;
            }

            Type type = value.GetType();
            // Order matters here: strings are also IEnumerable and must be caught before the
            // collection branch, and enums must be caught before the integer tests. Enums are
            // written by name, and all signed and smaller integers widen to long; ulong has its
            // own branch because it can exceed long.
            if (value is string || value is char || value is Guid || value is Version)
                writer.Write(value.ToString());
            else if (value is bool)
                writer.Write((bool)value);
            else if (type.IsEnum)
                writer.Write(value.ToString());
            else if (value is int || value is long || value is short || value is byte || value is uint || value is sbyte || value is ushort)
                writer.Write(System.Convert.ToInt64(value));
            else if (value is ulong)
                writer.Write((ulong)value);
            else if (value is decimal)
                writer.Write((decimal)value);
            else if (value is float && !float.IsInfinity((float)value) && !float.IsNaN((float)value))
                writer.Write((float)value);
            else if (value is float || value is double)
                WriteDouble(writer, System.Convert.ToDouble(value));
            else if (value is BigInteger)
                WriteDouble(writer, ((BigInteger)value).Value);
            else if (value is ProtectedInt)
                writer.Write((int)(ProtectedInt)value);
            else if (value is ProtectedDouble)
                WriteDouble(writer, (ProtectedDouble)value);
            else if (value is DateTime)
                writer.Write(((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
            else if (value is TimeSpan)
                writer.Write(((TimeSpan)value).ToString("c", CultureInfo.InvariantCulture));
            else if (value is IDictionary)
            {
                // The value type comes from DictionaryTypes; for example, Listionary<string,int>
                // gives List<int>. Keys are written as invariant strings, for example 5 as "5",
                // and ConvertKey parses them back.
                Type value_type = DictionaryTypes(type)[1];
                writer.WriteObjectStart();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    writer.WritePropertyName(System.Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    Write(writer, entry.Value, value_type, depth + 1);
                }
                writer.WriteObjectEnd();
            }
            else if (value is IEnumerable)
            {
                // When the element type falls back to object, each element whose runtime type is
                // not object gets "$type".
                Type element_type = ElementType(type);
                writer.WriteArrayStart();
                foreach (object element in (IEnumerable)value)
                    Write(writer, element, element_type, depth + 1);
                writer.WriteArrayEnd();
            }
            else
            {
                writer.WriteObjectStart();
                // A boxed Nullable<T> has the runtime type T, so a member of type int? holding 3
                // is not tagged. A member of type Base holding a Derived writes the full name of
                // Derived plus its assembly's simple name, which Type.GetType resolves on load.
                if (type != declared && !(Nullable.GetUnderlyingType(declared) == type))
                {
                    writer.WritePropertyName(TYPE_PROPERTY);
                    writer.Write(type.FullName + ", " + type.Assembly.GetName().Name);
                }
                // Keys follow the cached member order: the most derived type's fields, then its
                // properties, then its base types in the same way.
                foreach (MemberInfo member in Members(type))
                {
                    writer.WritePropertyName(member.Name);
                    Write(writer, GetValue(member, value), MemberType(member), depth + 1);
                }
                writer.WriteObjectEnd();
            }
        }

        /// <summary>
        /// Infinity and NaN have no JSON number, so they are written as strings.
        /// </summary>
        private static void WriteDouble(JsonWriter writer, double value)
        {
            // Finite values go out as numbers, whether they started as float, double, BigInteger
            // or ProtectedDouble.
            if (double.IsInfinity(value) || double.IsNaN(value))
                writer.Write(value.ToString(CultureInfo.InvariantCulture));
            else
                writer.Write(value);
        }

        #endregion

        #region Reading

        /// <summary>
        /// Reads the JSON into dictionaries (objects), lists (arrays) and plain values.
        /// </summary>
        private static object Parse(string json)
        {
            var reader = new JsonReader(json);
            // Read returns false when there is no token at all, for example on empty text.
            if (!reader.Read())
                return null;
            return ReadNode(reader);
        }

        private static object ReadNode(JsonReader reader)
        {
            switch (reader.Token)
            {
                case JsonToken.ObjectStart:
                    var obj = new Dictionary<string, object>();
                    // Each pass reads a property name and then its value token; a nested value
                    // leaves the reader on its own end token, so the next Read moves on. A
                    // repeated key keeps the last value.
                    while (reader.Read() && reader.Token != JsonToken.ObjectEnd)
                    {
                        string name = (string)reader.Value;
                        reader.Read();
                        obj[name] = ReadNode(reader);
                    }
                    return obj;
                case JsonToken.ArrayStart:
                    var array = new List<object>();
                    // Same pattern as objects, without names; element order is kept.
                    while (reader.Read() && reader.Token != JsonToken.ArrayEnd)
                        array.Add(ReadNode(reader));
                    return array;
                default:
                    // Plain values come back as the boxed type the reader chose for the number,
                    // string, bool or null; Convert normalises them later.
                    return reader.Value;
            }
        }

        private static object Convert(object node, Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type);
            if (node == null)
                return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            if (underlying != null)
                type = underlying;

            if (type == typeof(object))
                return node is Dictionary<string, object> && ((Dictionary<string, object>)node).ContainsKey(TYPE_PROPERTY)
                    ? ConvertObject((Dictionary<string, object>)node, type)
                    : node;
            if (type == typeof(string))
                return System.Convert.ToString(node, CultureInfo.InvariantCulture);
            if (type.IsEnum)
                return node is string ? Enum.Parse(type, (string)node) : Enum.ToObject(type, System.Convert.ToInt64(node));
            if (type.IsPrimitive || type == typeof(decimal))
                return System.Convert.ChangeType(node, type, CultureInfo.InvariantCulture);
            if (type == typeof(BigInteger))
                return new BigInteger(ToDouble(node));
            if (type == typeof(ProtectedInt))
                return (ProtectedInt)System.Convert.ToInt32(node, CultureInfo.InvariantCulture);
            if (type == typeof(ProtectedDouble))
                return (ProtectedDouble)ToDouble(node);
            if (type == typeof(DateTime))
                return DateTime.Parse((string)node, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (type == typeof(TimeSpan))
                return TimeSpan.ParseExact((string)node, "c", CultureInfo.InvariantCulture);
            if (type == typeof(Version))
                return new Version((string)node);
            if (type == typeof(Guid))
                return new Guid((string)node);

            var list = node as List<object>;
            if (list != null)
                return ConvertList(list, type);
            // Any node left that is not a list is cast to a dictionary, so a plain value meeting a
            // class type throws InvalidCastException.
            return ConvertObject((Dictionary<string, object>)node, type);
        }

        private static double ToDouble(object node)
        {
            return System.Convert.ToDouble(node, CultureInfo.InvariantCulture);
        }

        private static object ConvertList(List<object> list, Type type)
        {
            Type element_type = ElementType(type);
            if (type.IsArray)
            {
                // Arrays are made at the exact length of the list, with each element converted on
                // its own.
                Array array = Array.CreateInstance(element_type, list.Count);
                for (int i = 0; i < list.Count; i++)
                    array.SetValue(Convert(list[i], element_type), i);
                return array;
            }

            // Interface or abstract targets such as IList<T> or IEnumerable<T> get a List<T>.
            // Concrete collections must have a public Add that takes the element type.
            Type list_type = type.IsInterface || type.IsAbstract ? typeof(List<>).MakeGenericType(element_type) : type;
            object result = Create(list_type);
            MethodInfo add = list_type.GetMethod("Add", new[] { element_type });
            foreach (object element in list)
                add.Invoke(result, new[] { Convert(element, element_type) });
            return result;
        }

        private static object ConvertObject(Dictionary<string, object> node, Type type)
        {
            object type_name;
            if (node.TryGetValue(TYPE_PROPERTY, out type_name))
            {
                // The throw flag set to true makes an unknown type name throw; a saved type that
                // cannot be assigned to the expected one is refused.
                Type saved = Type.GetType((string)type_name, true);
                if (!type.IsAssignableFrom(saved))
                    throw new InvalidCastException("Saved " + saved + " is not a " + type);
                type = saved;
            }

            if (typeof(IDictionary).IsAssignableFrom(type) || (type.IsInterface && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDictionary<,>)))
            {
                Type[] types = DictionaryTypes(type);
                // IDictionary<K,V> targets get a Dictionary<K,V>; entries are added through the
                // non-generic indexer, so a repeated key overwrites the earlier entry.
                Type dictionary_type = type.IsInterface || type.IsAbstract ? typeof(Dictionary<,>).MakeGenericType(types) : type;
                var dictionary = (IDictionary)Create(dictionary_type);
                foreach (var pair in node)
                    dictionary[ConvertKey(pair.Key, types[0])] = Convert(pair.Value, types[1]);
                return dictionary;
            }

            object result = Create(type);
            Populate(result, node);
            return result;
        }

        private static object ConvertKey(string key, Type type)
        {
            if (type.IsEnum)
                return Enum.Parse(type, key);
            // For example, "5" becomes 5 for an int key; enum keys are parsed by name.
            return System.Convert.ChangeType(key, type, CultureInfo.InvariantCulture);
        }

        private static void Populate(object target, Dictionary<string, object> node)
        {
            foreach (MemberInfo member in Members(target.GetType()))
            {
                object value;
                // Members missing from the node keep their current values, including those set by
                // constructors or initialisers.
                if (!node.TryGetValue(member.Name, out value))
                    continue;
                // An object already there (an event, or one its constructor made) is filled in
                // place, unless the saved one is of another type.
                var saved = value as Dictionary<string, object>;
                object current = GetValue(member, target);
                // Value types are excluded because GetValue returns a boxed copy, and filling that
                // copy would never reach the target. Dictionaries are excluded so that they are
                // replaced, not merged. Both cases, and all plain values, go through Convert and
                // SetValue.
                if (saved != null && !saved.ContainsKey(TYPE_PROPERTY) && current != null && !current.GetType().IsValueType && !(current is IDictionary))
                    Populate(current, saved);
                else
                    SetValue(member, target, Convert(value, MemberType(member)));
            }

            var constructible = target as Constructible;
            // This runs after every member is set, and nested objects are populated first, so a
            // child's Construct runs before its parent's.
            if (constructible != null)
                constructible.Construct();
        }

        /// <summary>
        /// Uses a parameterless constructor, public or not; without one the object is created
        /// blank, with no initialisers run.
        /// </summary>
        private static object Create(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            // Fields stay null or zero here, so members the JSON lacks stay that way, and Populate
            // cannot fill them in place.
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        #endregion

        #region Members

        private static List<MemberInfo> Members(Type type)
        {
            List<MemberInfo> list;
            lock (members)
            {
                if (members.TryGetValue(type, out list))
                    return list;

                list = new List<MemberInfo>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                // Each level is read with DeclaredOnly, because private fields of a base type do
                // not show up when querying a derived type. The walk stops before object.
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(flags))
                    {
                        // Fields of delegate types, such as Action, are skipped even when public
                        // or marked.
                        if ((field.IsPublic || Marked(field, "SerializeField")) && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                            Add(list, field);
                    }
                    foreach (PropertyInfo property in t.GetProperties(flags))
                    {
                        MethodInfo getter = property.GetGetMethod(true);
                        // Properties need both accessors, with any access, and no index
                        // parameters, because Populate sets them back.
                        if (getter == null || property.GetSetMethod(true) == null || property.GetIndexParameters().Length > 0)
                            continue;
                        if (getter.IsPublic || Marked(property, "SerializeField"))
                            Add(list, property);
                    }
                }
                members[type] = list;
                return list;
            }
        }

        /// <summary>
        /// A member hidden by a derived one of the same name is skipped, as are DontSerialize ones.
        /// </summary>
        private static void Add(List<MemberInfo> list, MemberInfo member)
        {
            // Names with "<" cannot be written in C# source, so generated backing fields stay out.
            // Because derived types are visited first, the name check keeps the most derived
            // member.
            if (Marked(member, "DontSerialize") || member.Name.Contains("<") || list.Any(m => m.Name == member.Name))
                return;
            list.Add(member);
        }

        /// <summary>
        /// Attributes are matched by name, so Unity's SerializeField counts too.
        /// </summary>
        private static bool Marked(MemberInfo member, string attribute)
        {
            // Inherited attributes count. Both "DontSerialize" and "DontSerializeAttribute" match
            // DontSerializeAttribute, and "SerializeField" matches this namespace's SerializeField
            // and Unity's alike.
            return member.GetCustomAttributes(true).Any(a => a.GetType().Name == attribute || a.GetType().Name == attribute + "Attribute");
        }

        private static Type MemberType(MemberInfo member)
        {
            var field = member as FieldInfo;
            // Members holds only fields and properties, so anything that is not a field is a
            // property.
            return field != null ? field.FieldType : ((PropertyInfo)member).PropertyType;
        }

        private static object GetValue(MemberInfo member, object target)
        {
            var field = member as FieldInfo;
            return field != null ? field.GetValue(target) : ((PropertyInfo)member).GetValue(target, null);
        }

        private static void SetValue(MemberInfo member, object target, object value)
        {
            var field = member as FieldInfo;
            if (field != null)
                field.SetValue(target, value);
            else
                ((PropertyInfo)member).SetValue(target, value, null);
        }

        private static Type[] DictionaryTypes(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                // Only the class chain is walked, not its interfaces: Listionary<K,V> matches
                // through its Dictionary base, while a SortedDictionary<K,V> falls back to string
                // keys and object values.
                if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Dictionary<,>) || t.GetGenericTypeDefinition() == typeof(IDictionary<,>)))
                    return t.GetGenericArguments();
            }
            return new[] { typeof(string), typeof(object) };
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray)
                return type.GetElementType();
            // An IEnumerable<T> target is matched directly, since a type's GetInterfaces does not
            // include the type itself. Otherwise the first implemented IEnumerable<> decides; for
            // example, List<int> gives int.
            Type enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? type
                : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            // Non-generic collections such as ArrayList hold object elements.
            return enumerable != null ? enumerable.GetGenericArguments()[0] : typeof(object);
        }

        #endregion
    }
}
