using System;
using Dorlezo.Util.LitJson;

namespace Dorlezo.Chests
{
    /// <summary>
    /// The saved state of a chest slot; the chest itself is saved by its GUID.
    /// </summary>
    public class SlotState
    {
        public SlotState()
        {
            Status = SlotStatus.Empty;
        }

        public SlotStatus Status { get; internal set; }

        public string ChestGUID { get; internal set; }

        /// <summary>
        /// When an unlocking chest is unlocked (server time).
        /// </summary>
        public DateTime UnlockTime { get; internal set; }

        [DontSerialize]
        public IChestDefinition ChestDefinition { get; internal set; }

        public bool Empty { get { return Status == SlotStatus.Empty; } }

        public bool Full { get { return !Empty; } }
    }
}
