using System;
using Dorlezo.Management;

namespace Dorlezo.Chests
{
    public interface IChestManagerData : IManagerData
    {
        int ChestSlots { get; }

        IChestData ChestData { get; }

        IChestDefinition[] Chests { get; }

        /// <summary>
        /// The chest of each of the first TutorialLength drops.
        /// </summary>
        IChestDefinition TutorialChest { get; }

        int TutorialLength { get; }

        /// <summary>
        /// The least time between two drops.
        /// </summary>
        TimeSpan ChestDropTime { get; }
    }
}
