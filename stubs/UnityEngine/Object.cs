// Stand-in for UnityEngine.Object (Unity engine): base of engine objects, with Unity's null semantics
// (a destroyed object compares equal to null and converts to false), Instantiate, Destroy and
// FindObjectsOfType.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get
            {
                var component = this as Component;
                return component != null && !ReferenceEquals(component.m_GameObject, null) ? component.m_GameObject.m_Name : m_Name;
            }
            set
            {
                var component = this as Component;
                if (component != null && !ReferenceEquals(component.m_GameObject, null))
                    component.m_GameObject.m_Name = value;
                else
                    m_Name = value;
            }
        }

        public HideFlags hideFlags { get; set; }

        static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

        static bool CompareBaseObjects(Object x, Object y)
        {
            var xNull = ReferenceEquals(x, null);
            var yNull = ReferenceEquals(y, null);
            if (xNull && yNull)
                return true;
            if (yNull)
                return !IsAlive(x);
            if (xNull)
                return !IsAlive(y);
            return ReferenceEquals(x, y);
        }

        public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
        public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
        public static implicit operator bool(Object exists) { return IsAlive(exists); }

        public override bool Equals(object other)
        {
            var o = other as Object;
            if (o == null && other != null && !(other is Object))
                return false;
            return CompareBaseObjects(this, o);
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Serializer.Clone(original, null, true, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Serializer.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Serializer.Clone(original, parent, worldPositionStays, null, null);
        }

        // As in Unity the object goes at the end of the frame (or of the driver's current step).
        public static void Destroy(Object obj)
        {
            if (IsAlive(obj))
                PlayerLoop.ScheduleDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            // On a child object this marks its root to survive a load. Unity instead warns that
            // DontDestroyOnLoad only works on root objects and leaves the object to be unloaded.
            if (go != null)
                go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        // Active components (or GameObjects) of this type, including interfaces.
        public static T[] FindObjectsOfType<T>()
        {
            if (typeof(GameObject).IsAssignableFrom(typeof(T)))
                return GameObject.s_All.Where(g => g.activeInHierarchy).Cast<T>().ToArray();
            var found = new List<T>();
            foreach (var go in GameObject.s_All)
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (var component in go.m_Components)
                {
                    if (component is T)
                        found.Add((T)(object)component);
                }
            }
            return found.ToArray();
        }
    }
}
