namespace Dorlezo.Management
{
    /// <summary>
    /// Per-manager settings: whether the manager updates, and at most how often (0 is every frame).
    /// </summary>
    public interface IManagerData
    {
        bool Update { get; }
        float UpdateInterval { get; }
    }
}
