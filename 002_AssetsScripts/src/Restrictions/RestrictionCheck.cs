/*
 * Serializable wrapper that holds one instance of each restriction kind and uses the type field to
 * pick which one answers Passed, Reason, Sort and OnChange. The chosen restriction is started
 * lazily on first access through GetRestriction, which also records its initial pass state.
 * ARestriction defines the check, reason, change event and sort key each kind supplies, and
 * Restriction<T> adds an inspector-set value of type T for subclasses to compare against.
 */
using System;
using Assets.Scripts.Restrictions.Types;
using JetBrains.Annotations;
using Dorlezo.Util;
using UnityEngine;
using UnityEngine.Scripting;

namespace Assets.Scripts.Restrictions {
    [Serializable]
    public class RestrictionCheck {
        #region Inspector

        /// <summary>
        /// Selects which of the fields below is live; the others are serialized but not consulted.
        /// </summary>
        [SerializeField]
        private RestrictionType type;

        [SerializeField]
        private Unrestricted Unrestricted;

        [SerializeField]
        private LevelRestriction              Level;
        [SerializeField]
        private PrestigeRestriction PrestigeCount;
        [SerializeField]
        private GoldRestriction                   Gold;
        [SerializeField]
        private PlayerLevelRestriction            PlayerLevel;

        #endregion

        /// <summary>
        /// Not serialized, so each deserialized copy starts its restriction anew on first use.
        /// </summary>
        [NonSerialized]
        private bool started;

        private       bool                       previousRestricted;
        /// <summary>
        /// Each subscription wraps the restriction's own change event and reports only real flips
        /// of the pass state, each from its own copy of the starting state. The removal accessor
        /// does nothing, so handlers stay attached for the life of the restriction.
        /// </summary>
        public event  Action<bool>               OnChange {
            add {
                var restriction = GetRestriction();
                var previous = previousRestricted;
                // Example: previous is false and gold rises but stays below the target, so Check
                // stays false and nothing is sent. Once gold reaches the target, true is sent and
                // becomes the new previous.
                restriction.OnChange += () => {
                    var restricted = restriction.Check();
                    if(restricted != previous) value(restriction.Check());
                    previous = restricted;
                };
            }
            remove { }
        }
        
        private void Initialize() {
            // Set before GetRestriction is called below; otherwise GetRestriction would call
            // Initialize again without end.
            started = true;
            
            var restriction = GetRestriction();
            Assert.NotNull(restriction, "Restriction of type " + type + " was null");
            // Start runs before the first Check so restrictions that fetch managers in Start have
            // them ready.
            restriction.Start();

            previousRestricted = restriction.Check();
        }
        public int    Sort   => GetRestriction().Sort;
        public string Reason => GetRestriction().Reason;

        public bool Passed => GetRestriction().Check();

        /// <summary>
        /// Every public member and the OnChange accessor come through here, so whichever runs first
        /// triggers initialization; an unknown type value throws.
        /// </summary>
        private ARestriction GetRestriction() {
            if(!started) Initialize();
            switch(type) {
                case RestrictionType.Level:
                    return Level;
                case RestrictionType.PrestigeCount:
                    return PrestigeCount;
                case RestrictionType.Gold:
                    return Gold;
                case RestrictionType.PlayerLevel:
                    return PlayerLevel;
                case RestrictionType.Unrestricted:
                    return Unrestricted;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    [Serializable]
    public abstract class ARestriction {
        /// <summary>
        /// Subclasses forward subscriptions to the game event that can change their result.
        /// </summary>
        public abstract event Action OnChange;
        
        public abstract bool Check();
        public abstract string Reason { get; }

        public virtual void Start() {}
        /// <summary>
        /// Sort key for ordering restrictions; 0 unless a subclass overrides it.
        /// </summary>
        public virtual int  Sort => 0;
    }

    [Serializable]
    public abstract class Restriction<T> : ARestriction {
        #region Inspector

        [SerializeField]
        private T value;

        /// <summary>
        /// [Preserve] keeps this property from being removed by Unity's code stripping in builds.
        /// </summary>
        [Preserve]
        [SerializeField]
        protected T Value {
            get { return value; }
            [Preserve]
            set { this.value = value; }
        }

        #endregion
    }
}
