// Stand-in for UnityEngine.GameObject (Unity engine): a named object holding components, with a
// Transform (always a RectTransform here, as nothing is drawn), SetActive and active-in-hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Prefabs here are GameObjects like any other. CreatePrefab flags them, and they sit in the
    /// same s_All list as scene objects, unlike Unity, where a prefab is an asset outside every
    /// scene. A root that is flagged this way reports activeInHierarchy false, and so does each
    /// object below it. Scripts added to it are therefore not woken while the flag stays set.
    /// </summary>
    public sealed class GameObject : Object
    {
        // Every GameObject alive: scene objects and prefabs (objects that only serve to be instantiated).
        internal static readonly List<GameObject> s_All = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;
        internal bool m_IsPrefab;
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            s_All.Add(this);
            m_Transform = new RectTransform();
            Attach(m_Transform);
        }

        internal static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            go.m_IsPrefab = true;
            return go;
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf)
                    return false;
                var parent = m_Transform.parent;
                return ReferenceEquals(parent, null) ? !RootIsPrefab : parent.gameObject.activeInHierarchy;
            }
        }

        bool RootIsPrefab { get { return m_IsPrefab; } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            var was = activeInHierarchy;
            m_ActiveSelf = value;
            var now = activeInHierarchy;
            if (now && !was)
                PlayerLoop.Activate(this);
            else if (was && !now)
                PlayerLoop.Deactivate(this);
        }

        void Attach(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return m_Transform;
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && !required.IsAbstract && typeof(Component).IsAssignableFrom(required) && GetComponent(required) == null)
                        AddComponent(required);
                }
            }
            var component = AttachNew(componentType);
            if (activeInHierarchy)
                PlayerLoop.Activate(component);
            return component;
        }

        internal Component AttachNew(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            return component;
        }

        internal void Detach(Component component) { m_Components.Remove(component); }

        public T GetComponent<T>()
        {
            foreach (var component in m_Components)
            {
                if (component is T && !component.m_Destroyed)
                    return (T)(object)component;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed);
        }

        public T[] GetComponents<T>()
        {
            return m_Components.Where(c => c is T && !c.m_Destroyed).Cast<T>().ToArray();
        }

        internal Component[] GetComponents(Type type)
        {
            return m_Components.Where(c => type.IsInstanceOfType(c) && !c.m_Destroyed).ToArray();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            found.AddRange(GetComponents<T>());
            foreach (var child in m_Transform.m_Children.ToArray())
                child.gameObject.Collect(found, includeInactive);
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }
    }
}
