using Dorlezo.Util;

namespace Dorlezo.Tutorials
{
    public class Tutorial
    {
        public readonly DockyardEvent<TutorialState> OnStateChange = new DockyardEvent<TutorialState>();

        /// <summary>
        /// Only the tracker builds tutorials and changes their state.
        /// </summary>
        internal Tutorial(ITutorialDefinition definition, TutorialState state)
        {
            Definition = definition;
            State = state;
        }

        public ITutorialDefinition Definition { get; private set; }

        public TutorialState State { get; private set; }

        internal void SetState(TutorialState state)
        {
            // Fires on every call, even when the state is unchanged.
            State = state;
            OnStateChange.Fire(state);
        }
    }
}
