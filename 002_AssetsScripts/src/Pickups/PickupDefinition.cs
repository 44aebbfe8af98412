using Assets.Scripts.UI.ColorTools;
using Assets.Scripts.Utilities;
using System;
using UnityEngine;

namespace Assets.Scripts.Pickups
{
    /// <summary>
    /// Defines a pickup and how it should work
    /// </summary>
    public abstract class PickupDefinition : SerializableObject
    {
        /// <summary>
        /// Is this pickup ready to be deployed in player. Check for cool downs, etc here.
        /// </summary>
        public virtual bool Ready { get { return true; } }

        /// <summary>
        /// Should the time be hidden for this pickup
        /// </summary>
        public virtual bool HideTimer { get { return true; } }

        /// <summary>
        /// When set, opening the chest shows an ad dialog before Apply, and the reward is only
        /// offered while connected.
        /// </summary>
        [SerializeField]
        private bool requiresAd;
        public bool RequiresAd { get { return requiresAd; } }

        /// <summary>
        /// Theme and Icon throw unless a subclass overrides them, so only read them on types that
        /// provide them.
        /// </summary>
        public virtual ColorThemeDefinition Theme { get { throw new NotImplementedException(); } }
        public virtual Sprite Icon { get { throw new NotImplementedException(); } }
        /// <summary>
        /// Grants the reward; position is where the chest was opened.
        /// </summary>
        public abstract void Apply(Vector3 position);

        public abstract string DisplayName { get; }

        /// <summary>
        /// Seconds the status display counts down for this reward.
        /// </summary>
        public abstract float Duration { get; }
    }
}
