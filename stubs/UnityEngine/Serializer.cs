// Stand-in for Unity's serialization (Unity engine). Serialized fields are Unity's: public or
// [SerializeField], not static/readonly/[NonSerialized], of a serializable type. It does three jobs:
// - Scenes are not written: before a script's first Awake, each serialized field left unset is filled
//   as a scene would have it: a string with "", a list or array with an empty one, a [Serializable]
//   class with a new instance (an AnimationCurve with a linear one from 0 to 1), a GameObject with a
//   new child named after the field, a component with the one on the object when the script requires
//   it ([RequireComponent]), else with another such game script on the object or an ancestor, else with
//   one on a new child named after the field, a data asset (ScriptableObject) with the asset of that
//   type (see below), an art or sound asset with a blank placeholder.
// - Data assets come from JSON files in PlayerLoop.DataFolder (default: the nearest
//   002_AssetsScripts/Data above the working or program folder): <TypeName>.json for the asset of a
//   type, <name>.json for an asset named by a string. Keys are the serialized field names (a key
//   without the "m_" prefix also matches); an asset, prefab or placeholder referred to stands inline as
//   an object ("$type" names its class when not the field's; for a GameObject, the component the
//   prefab carries; "m_Name" names a prefab) or by name as a string; null leaves a reference unset. A
//   type without a file gets one blank asset. A data asset's unset references are filled the same
//   way (prefabs instead of children; none to itself).
// - Instantiate copies the serialized fields, references inside the copied hierarchy pointing at
//   their copies; the copy's fields still unset are filled at once, as a prefab holds them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    static class Serializer
    {
        /// <summary>
        /// Unity's serializer stops nesting plain classes at 10 levels; this stub stops at 7, here
        /// and in JsonUtility.ToJson.
        /// </summary>
        const int MaxDepth = 7;
        internal static string s_DataFolder;
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type>();
        // Fields a data file sets to null on purpose, left unfilled.
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, HashSet<string>> s_Nulls = new System.Runtime.CompilerServices.ConditionalWeakTable<object, HashSet<string>>();

        internal static string DataFolder
        {
            get
            {
                if (s_DataFolder == null)
                    s_DataFolder = FindDataFolder(Directory.GetCurrentDirectory()) ?? FindDataFolder(AppContext.BaseDirectory) ?? "";
                return s_DataFolder;
            }
        }

        static string FindDataFolder(string start)
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                var candidate = Path.Combine(dir.FullName, "002_AssetsScripts", "Data");
                if (Directory.Exists(candidate))
                    return candidate;
            }
            return null;
        }

        internal static void ClearAssets() { s_Assets.Clear(); }

        // --- which fields ---

        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields))
                return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsLiteral || field.IsNotSerialized)
                        continue;
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
                        continue;
                    if (IsSerializable(field.FieldType, true))
                        list.Add(field);
                }
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        static bool IsSerializable(Type type, bool allowCollection)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                return true;
            if (type.IsArray)
                return allowCollection && type.GetArrayRank() == 1 && IsSerializable(type.GetElementType(), false);
            if (IsList(type))
                return allowCollection && IsSerializable(type.GetGenericArguments()[0], false);
            return IsPlain(type);
        }

        static bool IsList(Type type) { return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>); }

        // A [Serializable] class or struct of the game or the engine (not a BCL type, delegate or generic).
        static bool IsPlain(Type type)
        {
            return type.IsSerializable && !type.IsGenericType && !type.IsInterface && !typeof(Delegate).IsAssignableFrom(type)
                && type.Namespace != "System" && !(type.Namespace ?? "").StartsWith("System.", StringComparison.Ordinal);
        }

        static bool IsUnset(object value)
        {
            return ReferenceEquals(value, null);
        }

        // A type that can be made for a field of this type: itself, else its first concrete subclass.
        static Type Concrete(Type type)
        {
            Type concrete;
            if (s_Concrete.TryGetValue(type, out concrete))
                return concrete;
            if (!type.IsAbstract && !type.IsInterface)
                concrete = type;
            else
            {
                concrete = AppDomain.CurrentDomain.GetAssemblies()
                    .OrderBy(a => a == type.Assembly ? 0 : 1)
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                    .Where(t => !t.IsAbstract && !t.IsInterface && !t.IsGenericTypeDefinition && type.IsAssignableFrom(t))
                    .OrderBy(t => t.Assembly == type.Assembly ? 0 : 1).ThenBy(t => t.FullName, StringComparer.Ordinal)
                    .FirstOrDefault();
            }
            s_Concrete[type] = concrete;
            return concrete;
        }

        static Type FindType(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var type = assembly.GetType(name);
                if (type != null)
                    return type;
            }
            return AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .FirstOrDefault(t => t.Name == name);
        }

        // --- filling what a scene would have set ---

        internal static void FillUnset(MonoBehaviour behaviour) { FillUnset(behaviour, behaviour, true, 0); }

        // owner: the component whose object gets the new children, or null for a data asset (which
        // gets prefabs). objects: whether engine object references are filled too.
        internal static void FillUnset(object target, Component owner, bool objects, int depth)
        {
            foreach (var field in SerializedFields(target.GetType()))
            {
                var type = field.FieldType;
                if (type.IsValueType)
                    continue;
                var value = field.GetValue(target);
                if (IsUnset(value) && owner == null && target is Object && type.IsInstanceOfType(target))
                    continue;
                HashSet<string> nulls;
                if (s_Nulls.TryGetValue(target, out nulls) && nulls.Contains(field.Name))
                    continue;
                if (IsUnset(value))
                {
                    value = Default(type, field.Name, owner, objects, depth);
                    if (value != null)
                        field.SetValue(target, value);
                }
                else if (depth < MaxDepth && !(value is Object) && IsPlain(type))
                    FillUnset(value, owner, objects, depth + 1);
            }
        }

        static object Default(Type type, string name, Component owner, bool objects, int depth)
        {
            if (type == typeof(string))
                return "";
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (IsList(type))
                return Activator.CreateInstance(type);
            if (typeof(Object).IsAssignableFrom(type))
                return objects ? DefaultObject(type, name, owner) : null;
            if (type == typeof(AnimationCurve))
                return new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
            if (depth >= MaxDepth || type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            var instance = Activator.CreateInstance(type, true);
            FillUnset(instance, owner, objects, depth + 1);
            return instance;
        }

        static Object DefaultObject(Type type, string name, Component owner)
        {
            if (type == typeof(GameObject))
                return owner != null ? NewChild(owner, name) : GameObject.CreatePrefab(name);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return Asset(type);
            var concrete = Concrete(type);
            if (concrete == null)
                return null;
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (owner == null)
                    return GameObject.CreatePrefab(name).AddComponent(concrete);
                var required = owner.GetType().GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>()
                    .Any(r => r.m_Type0 == type || r.m_Type1 == type || r.m_Type2 == type);
                if (required && owner.GetComponent(type) != null)
                    return owner.GetComponent(type);
                if (type.Assembly != typeof(Object).Assembly)
                {
                    for (var t = owner.transform; !ReferenceEquals(t, null); t = t.parent)
                    {
                        var found = t.gameObject.GetComponents(type).FirstOrDefault(c => c != owner);
                        if (found != null)
                            return found;
                    }
                }
                return NewChild(owner, name).AddComponent(concrete);
            }
            return Placeholder(concrete, name);
        }

        static GameObject NewChild(Component owner, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            return child;
        }

        static Object Placeholder(Type type, string name)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            var placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = name;
            return placeholder;
        }

        // --- data assets ---

        // The asset of a type: <TypeName>.json, else a blank one; one per type.
        internal static Object Asset(Type type) { return NamedAsset(type.Name, type); }

        // The asset named name: <name>.json, else a blank one of the type; one per name.
        static Object NamedAsset(string name, Type type)
        {
            Object asset;
            var path = Path.Combine(DataFolder, name + ".json");
            if (File.Exists(path))
                return NamedAsset(name, type, path);
            var key = "blank:" + name + ":" + type.FullName;
            if (s_Assets.TryGetValue(key, out asset))
                return asset;
            var concrete = Concrete(type);
            if (concrete == null)
                return null;
            var blank = NewAsset(concrete, name);
            s_Assets[key] = blank;
            FillUnset(blank, null, true, 0);
            PlayerLoop.AwakeAsset(blank);
            return blank;
        }

        // Every asset of the type in a folder (Resources.LoadAll); art (a sliced sprite sheet) gives a
        // blank placeholder for each file.
        internal static T[] LoadAll<T>(string folder)
        {
            if (!Directory.Exists(folder))
                return new T[0];
            return Directory.GetFiles(folder, "*.json").OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => typeof(ScriptableObject).IsAssignableFrom(typeof(T)) ? NamedAsset(Path.GetFileNameWithoutExtension(f), typeof(T), f)
                    : Placeholder(Concrete(typeof(T)), Path.GetFileNameWithoutExtension(f)))
                .OfType<T>().ToArray();
        }

        static Object NamedAsset(string name, Type type, string path)
        {
            Object asset;
            var key = "path:" + Path.GetFullPath(path);
            return s_Assets.TryGetValue(key, out asset) ? asset : LoadAssetFile(path, type, name, key);
        }

        static Object LoadAssetFile(string path, Type type, string name, string key)
        {
            using (var document = JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                return ReadAsset(document.RootElement, type, name, key);
        }

        static ScriptableObject NewAsset(Type type, string name)
        {
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        static Object ReadAsset(JsonElement json, Type type, string name, string key)
        {
            var concrete = TypeOf(json, type);
            if (concrete == null)
                return null;
            JsonElement nameElement;
            if (json.TryGetProperty("m_Name", out nameElement) && nameElement.ValueKind == JsonValueKind.String)
                name = nameElement.GetString();
            var asset = NewAsset(concrete, name);
            if (key != null)
                s_Assets[key] = asset;
            Populate(asset, json);
            FillUnset(asset, null, true, 0);
            PlayerLoop.AwakeAsset(asset);
            return asset;
        }

        static Type TypeOf(JsonElement json, Type declared)
        {
            JsonElement typeName;
            if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty("$type", out typeName) && typeName.ValueKind == JsonValueKind.String)
            {
                var named = FindType(typeName.GetString());
                if (named == null || !declared.IsAssignableFrom(named))
                    throw new InvalidDataException("Type '" + typeName.GetString() + "' is not a " + declared.Name);
                return Concrete(named);
            }
            return Concrete(declared);
        }

        // --- reading JSON into serialized fields ---

        internal static void Populate(object target, JsonElement json)
        {
            if (json.ValueKind != JsonValueKind.Object)
                return;
            var properties = json.EnumerateObject().ToList();
            foreach (var field in SerializedFields(target.GetType()))
            {
                var plain = field.Name.StartsWith("m_", StringComparison.Ordinal) ? field.Name.Substring(2) : field.Name;
                var found = properties.FirstOrDefault(p => p.Name == field.Name);
                if (found.Value.ValueKind == JsonValueKind.Undefined)
                    found = properties.FirstOrDefault(p => string.Equals(p.Name, plain, StringComparison.OrdinalIgnoreCase));
                if (found.Value.ValueKind == JsonValueKind.Undefined)
                    continue;
                field.SetValue(target, Read(found.Value, field.FieldType, field.Name, 0));
                if (found.Value.ValueKind == JsonValueKind.Null)
                    s_Nulls.GetOrCreateValue(target).Add(field.Name);
            }
        }

        internal static object Read(JsonElement json, Type type, string name, int depth)
        {
            if (json.ValueKind == JsonValueKind.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string))
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            if (type == typeof(bool))
                return json.ValueKind == JsonValueKind.Number ? json.GetDouble() != 0 : json.GetBoolean();
            if (type.IsEnum)
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString(), true) : Enum.ToObject(type, json.GetInt64());
            if (type.IsPrimitive || type == typeof(decimal))
            {
                var text = json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
                if (type == typeof(char))
                    return text.Length > 0 ? text[0] : '\0';
                if (type != typeof(float) && type != typeof(double) && type != typeof(decimal) && text.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0)
                    text = Math.Round(double.Parse(text, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
                return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            if (type.IsArray || IsList(type))
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = json.ValueKind == JsonValueKind.Array
                    ? json.EnumerateArray().Select(e => Read(e, elementType, name, depth)).ToList()
                    : new List<object>();
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(elementType, items.Count);
                    for (var i = 0; i < items.Count; i++)
                        array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items)
                    list.Add(item);
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type))
                return ReadObject(json, type, name);
            if (type == typeof(Rect))
                return new Rect(Number(json, "x"), Number(json, "y"), Number(json, "width"), Number(json, "height"));
            if (depth >= MaxDepth || type.IsAbstract)
                return null;
            var instance = Activator.CreateInstance(type, true);
            Populate(instance, json);
            return instance;
        }

        static float Number(JsonElement json, string name)
        {
            JsonElement value;
            return json.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.Number ? value.GetSingle() : 0f;
        }

        static Object ReadObject(JsonElement json, Type type, string name)
        {
            var byName = json.ValueKind == JsonValueKind.String ? json.GetString() : null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return byName != null ? NamedAsset(byName, type) : ReadAsset(json, type, name, null);
            var concrete = TypeOf(json, type == typeof(GameObject) ? typeof(Component) : type);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                JsonElement prefabName;
                var named = json.ValueKind == JsonValueKind.Object && json.TryGetProperty("m_Name", out prefabName) ? prefabName.GetString() : null;
                var prefab = GameObject.CreatePrefab(byName ?? named ?? name);
                if (type == typeof(GameObject) && (json.ValueKind != JsonValueKind.Object || !json.TryGetProperty("$type", out _)))
                    return prefab;
                var component = prefab.AddComponent(concrete);
                Populate(component, json);
                return type == typeof(GameObject) ? (Object)prefab : component;
            }
            if (concrete == null)
                return null;
            var placeholder = Placeholder(concrete, byName ?? name);
            if (placeholder != null)
                Populate(placeholder, json);
            return placeholder;
        }

        // --- Instantiate ---

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var component = original as Component;
            var go = original as GameObject ?? (component != null ? component.gameObject : null);
            if (go == null)
                return CloneAsset(original);
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(go, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            }
            // A copy's scripts come with their references, as a prefab's do, before it wakes.
            foreach (var behaviour in map.Values.OfType<MonoBehaviour>().ToArray())
                FillUnset(behaviour);
            var source = go.transform;
            var active = copy.m_ActiveSelf;
            copy.m_ActiveSelf = false;
            copy.m_IsPrefab = false;
            if (!ReferenceEquals(parent, null))
                copy.transform.SetParent(parent, false);
            if (worldPositionStays || position.HasValue)
            {
                copy.transform.position = position ?? source.position;
                copy.transform.rotation = rotation ?? source.rotation;
            }
            copy.m_ActiveSelf = active;
            PlayerLoop.Activate(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = GameObject.CreatePrefab(original.name + (map.Count == 0 ? "(Clone)" : ""));
            map[original] = copy;
            copy.m_ActiveSelf = original.m_ActiveSelf;
            var from = (RectTransform)original.transform;
            var to = (RectTransform)copy.transform;
            map[from] = to;
            // Only local position, rotation, scale, sizeDelta and pivot are copied from the
            // transform; Unity's Instantiate copies every serialized property of a RectTransform.
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            to.pivot = from.pivot;
            foreach (var component in original.m_Components)
            {
                if (!(component is Transform) && !component.m_Destroyed)
                    map[component] = copy.AttachNew(component.GetType());
            }
            foreach (var child in original.transform.m_Children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.m_IsPrefab = false;
                childCopy.transform.SetParent(to, false);
            }
            return copy;
        }

        static Object CloneAsset(Object original)
        {
            var scriptable = original as ScriptableObject;
            if (scriptable == null)
                return original.ShallowCopy();
            var copy = NewAsset(original.GetType(), original.name + "(Clone)");
            CopyFields(original, copy, new Dictionary<Object, Object>());
            PlayerLoop.AwakeAsset(copy);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var field in SerializedFields(from.GetType()))
                field.SetValue(to, CopyValue(field.GetValue(from), map, 0));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
                return value;
            var obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                return copy;
            }
            if (IsList(value.GetType()))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in (IList)value)
                    copy.Add(CopyValue(item, map, depth));
                return copy;
            }
            if (depth >= MaxDepth || !IsPlain(value.GetType()))
                return value;
            var instance = Activator.CreateInstance(value.GetType(), true);
            foreach (var field in SerializedFields(value.GetType()))
                field.SetValue(instance, CopyValue(field.GetValue(value), map, depth + 1));
            return instance;
        }
    }
}
