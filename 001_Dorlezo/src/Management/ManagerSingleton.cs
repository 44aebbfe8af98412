namespace Dorlezo.Management
{
    /// <summary>
    /// A manager reached through Instance, which is the one created last.
    /// </summary>
    public abstract class ManagerSingleton<TState, TData, TSelf> : Manager<TState, TData>
        where TState : ManagerState, new()
        where TData : IManagerData
        where TSelf : ManagerSingleton<TState, TData, TSelf>
    {
        public static TSelf Instance { get; private set; }

        protected ManagerSingleton()
        {
            Instance = (TSelf)this;
        }
    }

    /// <summary>
    /// A singleton manager that takes the shared default settings.
    /// </summary>
    public abstract class ManagerSingleton<TState, TSelf> : ManagerSingleton<TState, IManagerData, TSelf>
        where TState : ManagerState, new()
        where TSelf : ManagerSingleton<TState, TSelf>
    {
    }
}
