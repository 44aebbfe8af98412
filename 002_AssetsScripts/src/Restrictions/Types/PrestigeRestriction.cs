/*
 * Passes once the player's prestige count reaches the configured number, so a value of 0 always
 * passes. The change signal comes from the game manager's prestige event, and the count is read
 * through the player manager fetched in Start.
 */
using System;
using Assets.Scripts.Utilities.Attributes;
using JetBrains.Annotations;
using Dorlezo.Managers;
using Dorlezo.Player;
using Dorlezo.Util;

namespace Assets.Scripts.Restrictions.Types {
    [Serializable]
    public class PrestigeRestriction : Restriction<int> {
        private PlayerManager player;

        public override event Action OnChange {
            add    { Dorlezo.Managers.GameManager.m_player_prestige.StrippedEvent += value; }
            remove { Dorlezo.Managers.GameManager.m_player_prestige.StrippedEvent -= value; }
        }

        public override void Start() { player = Dorlezo.Management.ManagerPack.GetManager<PlayerManager>(); }

        public override bool Check() { return player.PrestigeCount >= Value; }

        public override string Reason => "Prestige " + Value;
        /// <summary>
        /// The required count doubles as the sort key, so gates needing more prestiges get a larger
        /// key.
        /// </summary>
        public override int    Sort   => Value;
    }
}
