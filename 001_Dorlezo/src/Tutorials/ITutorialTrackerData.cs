using Dorlezo.Management;

namespace Dorlezo.Tutorials
{
    public interface ITutorialTrackerData : IManagerData
    {
        /// <summary>
        /// Each definition yields one tutorial, and its Key is its identity in the saved state.
        /// </summary>
        ITutorialDefinition[] Tutorials { get; }
    }
}
