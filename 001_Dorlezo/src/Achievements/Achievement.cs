using Dorlezo.Util;

namespace Dorlezo.Achievements
{
    /// <summary>
    /// An achievement at its tier StateNumber (the number of tiers collected so far). It watches
    /// its current tier and turns Waiting when that tier is reached.
    /// </summary>
    public class Achievement
    {
        public readonly DockyardEvent OnStatusChanged = new DockyardEvent();

        internal Achievement(IAchievementDefinition definition, int stateNumber)
        {
            Definition = definition;
            StateNumber = stateNumber;
            Watch();
        }

        public IAchievementDefinition Definition { get; private set; }

        public string Name { get { return Definition.Name; } }

        public int StateNumber { get; private set; }

        public AchievementStatus Status { get; private set; }

        /// <summary>
        /// Null once Complete.
        /// </summary>
        public IAchievementState CurrentState
        {
            get { return StateNumber < Definition.States.Length ? Definition.States[StateNumber] : null; }
        }

        /// <summary>
        /// The status is reported even when the next tier is reached already, as its texts differ.
        /// </summary>
        internal void NextState()
        {
            CurrentState.OnProgress -= Evaluate;
            StateNumber++;
            Watch();
            OnStatusChanged.Fire();
        }

        private void Watch()
        {
            if (CurrentState != null)
                CurrentState.OnProgress += Evaluate;
            Status = CurrentStatus();
        }

        private AchievementStatus CurrentStatus()
        {
            if (CurrentState == null)
                return AchievementStatus.Complete;
            return CurrentState.Evaluate() ? AchievementStatus.Waiting : AchievementStatus.Progressing;
        }

        private void Evaluate()
        {
            var status = CurrentStatus();
            if (status == Status)
                return;
            Status = status;
            OnStatusChanged.Fire();
        }
    }
}
