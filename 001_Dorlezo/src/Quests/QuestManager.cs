/*
 * Tracks the player's quests and a daily pool of quest points that accepting a quest spends. Start
 * builds a Quest for each saved QuestData, creates the events, reads the point cap from the
 * registry and, when the saved count is still the -1 marker, fills the pool. Update resets the
 * pool once the server clock passes the next reset time, then updates each quest. Accepting spends
 * a point, abandoning an accepted quest refunds one, and every point change re-marks quests as
 * available or not depending on whether any points remain. Adding and removing quests keeps the
 * quest list and the saved QuestData dictionary in step.
 */
using System;
using Dorlezo.Util;
using Dorlezo.Management;
using System.Linq;
using System.Collections.Generic;
using Dorlezo.Timing;
using Dorlezo.Balance;
using Dorlezo.Statistics;
using Dorlezo.GameMath;

namespace Dorlezo.Quests
{
	public class QuestManager : Management.Manager<QuestManagerState, IQuestManagerData>
	{
        /// <summary>
        /// These four events are created in Start, so they are null until Start has run.
        /// </summary>
        public DockyardEvent<Quest> OnQuestAdded;
        public DockyardEvent<Quest> OnQuestRemoved;
        public DockyardEvent<int> OnQuestPointChange;
        public DockyardEvent<int> OnQuestPointReset;

        /// <summary>
        /// Compared and assigned as an int through its conversion, so a registry change to the cap
        /// takes effect on the next comparison.
        /// </summary>
        private DynamicValue<int> maxQuestPoints;

        private List<Quest> quests;
        private DateTime nextPointReset;

        /// <summary>
        /// Returns a copy, so a caller can loop over it while quests are added or removed.
        /// </summary>
        public Quest[] Quests { get { return quests.ToArray(); } }
        
        protected override void Start()
        {
            quests = new List<Quest>();
            foreach (QuestData q in State.QuestData.Values)
            {
                Quest quest = new Quest(q);
                quests.Add(quest);
            }

            OnQuestAdded = new DockyardEvent<Quest>();
            OnQuestRemoved = new DockyardEvent<Quest>();
            OnQuestPointChange = new DockyardEvent<int>();
            OnQuestPointReset = new DockyardEvent<int>();

            maxQuestPoints = Registry.GetValue<int>("quests.max-points");
            // When the cap changes, listeners are told the current remaining count again, since
            // the clamp against the cap is only applied on the next ChangeQuestPoints.
            maxQuestPoints.OnValueChange.StrippedEvent += () => OnQuestPointChange.Fire(State.QuestPointsRemaining);
            
            // -1 is the value QuestManagerState.InitialSetup stores, so only a fresh save gets a
            // full pool here.
            if(State.QuestPointsRemaining == -1)
            {
                State.QuestPointsRemaining = maxQuestPoints;
            }

            nextPointReset = CalculateNextPointReset();
        }

        internal override void Prestige()
        {
            foreach (Quest q in quests)
            {
                // Each quest is removed and its saved data deleted by key; the list itself is
                // cleared only after the loop, because clearing it inside the foreach would break
                // the enumeration.
                q.Remove();
                State.QuestData.Remove(q.Data.Definition.SerializationKey);
            }

            quests.Clear();

            ResetPoints();
        }

        internal override void Update()
        {
            if (Time.ServerNow > nextPointReset)
            {
                ResetPoints();
            }

            // Loops over the Quests copy, so a quest update that adds or removes quests does not
            // break this loop.
            foreach (Quest q in Quests) q.Update();
        }

        /// <summary>
        /// Takes the time of day of the previous reset and scans DailyPointResetTimes for the first
        /// entry not before it, returning that on the previous reset's date; if every entry is
        /// earlier, it wraps to the first entry on the next day. With times 06:00 and 18:00: a
        /// reset at 10:30 skips 06:00 and yields 18:00 the same day; a reset at 20:00 skips both, i
        /// reaches 2, and it yields 06:00 the next day. The fresh-save PreviousReset of
        /// DateTime.MinValue gives time 0 and a result far in the past, so the first Update resets
        /// at once.
        /// </summary>
        private DateTime CalculateNextPointReset()
        {            
            DateTime previousReset = State.PreviousReset;
            // The time of day down to the millisecond.
            TimeSpan timeSoFarToday = TimeSpan.FromHours(previousReset.Hour) + TimeSpan.FromMinutes(previousReset.Minute) + TimeSpan.FromSeconds(previousReset.Second) + TimeSpan.FromMilliseconds(previousReset.Millisecond);
            int i = 0;
            TimeSpan nextRollover = Data.DailyPointResetTimes[0];
            while (Data.DailyPointResetTimes[i] < timeSoFarToday)
            {
                i++;
                if (i >= Data.DailyPointResetTimes.Length)
                {
                    nextRollover = TimeSpan.FromDays(1) + Data.DailyPointResetTimes[0];
                    break;
                }
                nextRollover = Data.DailyPointResetTimes[i];
            }
            return previousReset.Date + nextRollover;
        }

        public void ResetPoints()
        {
            // PreviousReset is set first so the next reset is scheduled from now rather than from
            // the old reset.
            State.PreviousReset = Time.ServerNow;
            nextPointReset = CalculateNextPointReset();
            // Fires the number of points spent since the last reset, before the pool is refilled:
            // a cap of 5 with 2 left fires 3.
            OnQuestPointReset.Fire(maxQuestPoints - State.QuestPointsRemaining);
            State.QuestPointsRemaining = maxQuestPoints;
            // A change of zero still re-marks quest availability and fires OnQuestPointChange for
            // the refilled pool.
            ChangeQuestPoints(0);
        }

        /// <summary>
        /// Adds delta, throws if the result is below zero and clamps it down to the cap if above.
        /// Then, with points left, each quest in AVAILABLE gets SetAvailable(true); with none left,
        /// each quest in PENDING_ACCEPTANCE gets SetAvailable(false).
        /// </summary>
        private void ChangeQuestPoints(int delta)
        {
            State.QuestPointsRemaining += delta;
            if(State.QuestPointsRemaining < 0)
            {
                throw new Exception("Quest points too low!");
            }
            if(State.QuestPointsRemaining > maxQuestPoints)
            {
                State.QuestPointsRemaining = maxQuestPoints;
            }
            bool notEmpty = State.QuestPointsRemaining > 0;
            foreach (Quest q in quests)
            {
                
                if (notEmpty && q.Data.State == QuestState.AVAILABLE)
                {
                    q.SetAvailable(true);
                }
                else if (!notEmpty && q.Data.State == QuestState.PENDING_ACCEPTANCE)
                {
                    q.SetAvailable(false);
                }
            }
            OnQuestPointChange.Fire(State.QuestPointsRemaining);
        }

        public void AddQuest(IQuestDefinition questDefinition)
        {
            // A definition whose serialization key is already stored throws before any quest is
            // created.
            if (State.QuestData.ContainsKey(questDefinition.SerializationKey))
            {
                throw new Exception("Quest Manager already has a quest serialized under '" + questDefinition.SerializationKey + "'");
            }
            QuestData qd = new QuestData(questDefinition);
            Quest q = new Quest(qd);
            State.QuestData.Add(questDefinition.SerializationKey, qd);
            quests.Add(q);
            OnQuestAdded.Fire(q);
        }

        public void AcceptQuest(IQuestDefinition questDefinition)
        {
            // Throws if no loaded quest has this definition's key.
            GetQuest(questDefinition).Accept();

            // With zero points left this throws; otherwise exactly one point is spent.
            if (State.QuestPointsRemaining <= 0)
            {
                throw new Exception("Quest is being activated when the player has no energy left!");
            }
            ChangeQuestPoints(-1);
        }

        public void TurnInQuest(IQuestDefinition questDefinition)
        {
            GetQuest(questDefinition).TurnIn();
            // Each turn-in adds one to the QUESTS_FINISHED statistic.
            StatisticsManager.AddToStatistic(Statistic.QUESTS_FINISHED, 1);
        }

        /// <summary>
        /// The query is lazy and is not copied. AbandonQuest does not change the quests list, so
        /// the enumeration stays valid. Each abandoned quest that was accepted refunds one point.
        /// </summary>
        public void AbandonQuests(IQuestGroup group)
        {
            IEnumerable<Quest> groupQuests = quests.Where(quest => quest.Data.Definition.Group.ID == group.ID);
            foreach (Quest quest in groupQuests)
            {
                quest.Invalidate();
                // AbandonQuest reads the quest's state after Invalidate has run, so whether a
                // point is refunded depends on the state Invalidate leaves.
                AbandonQuest(quest);
            }
        }

        public void AbandonQuest(Quest quest)
        {
            // Only an accepted quest spent a point, so only it refunds one.
            bool accepted = quest.Data.State == QuestState.ACCEPTED;
            quest.Abandon();

            if (accepted)
                ChangeQuestPoints(1);
        }

        public void RemoveQuests(IQuestGroup group)
        {
            //ToArray() to avoid 'collection was modified error'
            Quest[] groupQuests = quests.Where(quest => quest.Data.Definition.Group.ID == group.ID).ToArray();
            foreach (Quest quest in groupQuests)
            {
                RemoveQuest(quest);
            }
        }

        public void RemoveQuest(Quest quest)
        {
            // Drops the quest from the list and its saved data by key, then notifies listeners;
            // unlike abandoning, no point is refunded.
            quests.Remove(quest);
            quest.Remove();
            State.QuestData.Remove(quest.Data.Definition.SerializationKey);
            OnQuestRemoved.Fire(quest);
        }

        private Quest GetQuest(IQuestDefinition questDefinition)
        {
            Quest q = GetQuestSilent(questDefinition);
            if (q == null)
            {
                throw new Exception("No quest loaded for definition: " + questDefinition.SerializationKey);
            }
            return q;
        }

        //Doesn't error if it's not found
        private Quest GetQuestSilent(IQuestDefinition questDefinition)
        {
            // A linear scan matching on serialization key; returns null when nothing matches.
            return quests.FirstOrDefault(q => q.Data.Definition.SerializationKey == questDefinition.SerializationKey);
        }

        internal override string Key { get { return "Quests"; } }
    }
}
