/*
 * Saved quest state: each quest's data keyed by serialization key, the remaining quest points, and
 * when points were last reset.
 */
using Dorlezo.Management;
using System;
using System.Collections.Generic;

namespace Dorlezo.Quests
{
    public class QuestManagerState : ManagerState
    {
        public Dictionary<string, QuestData> QuestData { get; private set; }
        public int QuestPointsRemaining { get; set; }
        public DateTime PreviousReset { get; set; }

        internal override void InitialSetup()
        {
            QuestData = new Dictionary<string, QuestData>();
            // -1 marks a new save, which QuestManager.Start replaces with the point cap; MinValue
            // makes the first computed reset time lie in the past.
            QuestPointsRemaining = -1;
            PreviousReset = DateTime.MinValue;
        }
    }
}
