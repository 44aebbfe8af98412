using System.Collections.Generic;
using System.Linq;
using Dorlezo.EventTracking;
using Dorlezo.Management;
using Dorlezo.Util;

namespace Dorlezo.Tutorials
{
    /// <summary>
    /// Keeps one tutorial per definition and moves each from Pending through Progressing to
    /// Complete. A tutorial starts at once (StartImmediately) or when its StartTrigger fires; one
    /// that would start while a blocking tutorial is in progress waits until that one completes.
    /// </summary>
    public class TutorialTracker : Manager<TutorialTrackerState, ITutorialTrackerData>
    {
        private readonly List<Tutorial> tutorials = new List<Tutorial>();
        private readonly List<Tutorial> waiting = new List<Tutorial>();

        protected override void Start()
        {
            foreach (var definition in Data.Tutorials)
            {
                TutorialState state;
                // When the key is missing, TryGetValue leaves the default, which is Pending.
                State.Tutorials.TryGetValue(definition.Key, out state);
                tutorials.Add(new Tutorial(definition, state));
            }

            foreach (var tutorial in tutorials.Where(t => t.State == TutorialState.Pending))
            {
                var t = tutorial;
                // A tutorial with neither StartImmediately nor a StartTrigger starts only through
                // a chain or Advance.
                if (t.Definition.StartImmediately)
                    TryStart(t);
                else if (t.Definition.StartTrigger != null)
                    EventTracker.Subscribe("tutorial " + t.Definition.Key, t.Definition.StartTrigger, () => TryStart(t), () => { });
            }
        }

        /// <summary>
        /// Null when no tracked tutorial has the definition's key.
        /// </summary>
        public Tutorial GetTutorial(ITutorialDefinition definition)
        {
            // Matched by Key, not by reference.
            return tutorials.FirstOrDefault(t => t.Definition.Key == definition.Key);
        }

        /// <summary>
        /// A pending tutorial starts, one in progress completes.
        /// </summary>
        public void Advance(Tutorial tutorial)
        {
            // Advance calls Begin directly and skips the blocking check, so it can start a
            // tutorial while a blocking one is in progress.
            if (tutorial.State == TutorialState.Pending)
                Begin(tutorial);
            else if (tutorial.State == TutorialState.Progressing)
                Complete(tutorial);
        }

        public void Complete(Tutorial tutorial)
        {
            // Completing twice does nothing, so analytics and chaining run once per tutorial.
            if (tutorial.State == TutorialState.Complete)
                return;
            // Completing a pending tutorial also drops its start trigger and its place in the
            // queue.
            EventTracker.Unsubscribe("tutorial " + tutorial.Definition.Key);
            waiting.Remove(tutorial);
            SetState(tutorial, TutorialState.Complete);
            Analytics.Instance.TutorialComplete(tutorial.Definition.Key);

            var chain = tutorial.Definition.ChainTutorial;
            // The chained tutorial goes through TryStart, so it waits behind any other blocking
            // tutorial. A key that matches nothing gives null, which TryStart ignores.
            if (chain != null)
                TryStart(GetTutorial(chain));
            // A copy is iterated because TryStart can queue the rest again when the first one
            // released is itself blocking.
            if (tutorial.Definition.BlockingTutorial)
                foreach (var next in waiting.ToArray())
                {
                    waiting.Remove(next);
                    TryStart(next);
                }
        }

        private void TryStart(Tutorial tutorial)
        {
            // Only pending tutorials start; null is ignored.
            if (tutorial == null || tutorial.State != TutorialState.Pending)
                return;
            if (tutorials.Any(t => t.State == TutorialState.Progressing && t.Definition.BlockingTutorial))
            {
                // A tutorial is queued once even if its trigger fires again.
                if (!waiting.Contains(tutorial))
                    waiting.Add(tutorial);
                return;
            }
            Begin(tutorial);
        }

        private void Begin(Tutorial tutorial)
        {
            // Drops the start trigger, so it cannot fire after the tutorial has begun.
            EventTracker.Unsubscribe("tutorial " + tutorial.Definition.Key);
            SetState(tutorial, TutorialState.Progressing);
        }

        private void SetState(Tutorial tutorial, TutorialState state)
        {
            // The saved state changes before listeners hear of it, so they read the new state.
            State.Tutorials[tutorial.Definition.Key] = state;
            tutorial.SetState(state);
        }

        internal override string Key { get { return "Tutorials"; } }
    }

    public class TutorialTrackerState : ManagerState
    {
        public Dictionary<string, TutorialState> Tutorials { get; private set; }

        internal override void InitialSetup()
        {
            Tutorials = new Dictionary<string, TutorialState>();
        }
    }
}
