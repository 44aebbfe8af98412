using System;
using System.Collections.Generic;

namespace Dorlezo.Management
{
    /// <summary>
    /// The managers of the running game, found by their exact type. A new pack replaces the last
    /// one, so GetManager always answers from the newest game. The pack runs each step over every
    /// manager in the order they were added.
    /// </summary>
    public class ManagerPack
    {
        private static ManagerPack current;

        private readonly Dictionary<Type, ManagerBase> m_by_type = new Dictionary<Type, ManagerBase>();
        private readonly List<ManagerBase> m_managers = new List<ManagerBase>();

        public ManagerPack()
        {
            current = this;
        }

        /// <summary>
        /// Null when the newest game has no manager of that type.
        /// </summary>
        public static T GetManager<T>()
        {
            ManagerBase manager = null;
            if (current != null)
                current.m_by_type.TryGetValue(typeof(T), out manager);
            return (T)(object)manager;
        }

        /// <summary>
        /// Registers the manager, gives it its data and loads its state.
        /// </summary>
        internal T Add<T>(T manager, IManagerData data) where T : ManagerBase
        {
            m_by_type[manager.GetType()] = manager;
            m_managers.Add(manager);
            manager.Setup(data);
            return manager;
        }

        internal void Start()
        {
            foreach (var manager in m_managers)
                manager.RunStart();
        }

        /// <summary>
        /// Runs once every manager has started.
        /// </summary>
        internal void PostLoad()
        {
            foreach (var manager in m_managers)
                manager.PostLoad();
        }

        internal void Update(float deltaTime)
        {
            foreach (var manager in m_managers)
                manager.Tick(deltaTime);
        }

        internal void Prestige()
        {
            foreach (var manager in m_managers)
                manager.Prestige();
        }

        internal void Save()
        {
            foreach (var manager in m_managers)
                manager.Save();
        }
    }
}
