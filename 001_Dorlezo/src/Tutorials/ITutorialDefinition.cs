using Dorlezo.EventTracking;

namespace Dorlezo.Tutorials
{
    /// <summary>
    /// A tutorial: it starts at once, when StartTrigger first fires, or when first advanced, and
    /// its ChainTutorial starts when it completes. Saved under Key.
    /// </summary>
    public interface ITutorialDefinition
    {
        string Key { get; }

        bool StartImmediately { get; }

        IEventTriggerData StartTrigger { get; }

        ITutorialDefinition ChainTutorial { get; }

        /// <summary>
        /// While a blocking tutorial is in progress no other tutorial starts by itself.
        /// </summary>
        bool BlockingTutorial { get; }

        string Title { get; }

        string Description { get; }
    }
}
