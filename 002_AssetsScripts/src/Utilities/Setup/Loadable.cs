namespace Assets.Scripts.Utilities.Setup
{
    /// <summary>
    /// A component whose setup waits until something calls Load.
    /// </summary>
    public interface Loadable
    {
        void Load();
    }
}
