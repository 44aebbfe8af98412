namespace Dorlezo.Management
{
    /// <summary>
    /// A manager's saved state. InitialSetup gives the fresh-game values, and runs before a save
    /// is loaded over them, so members an old save lacks keep their defaults.
    /// </summary>
    public abstract class ManagerState
    {
        internal abstract void InitialSetup();
    }
}
