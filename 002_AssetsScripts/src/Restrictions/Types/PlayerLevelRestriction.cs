/*
 * Gates on the level of the player's tap-damage attribute, again with an optional pass once the
 * player has prestiged. Subscribing to OnChange already reads the player field, so Start must run
 * before any subscription as well as before Check.
 */
using System;
using JetBrains.Annotations;
using Dorlezo.Managers;
using Dorlezo.Player;
using Dorlezo.Util;

namespace Assets.Scripts.Restrictions.Types {
    [Serializable]
    public class PlayerLevelRestriction : Restriction<PlayerLevelSettings> {
        private PlayerManager player;

        public override event Action OnChange {
            add {
                // The attribute watched is the one on the player manager fetched in Start.
                player.TapDamageAttribute.OnLevelChange.Event += value;
                PlayerManager.OnPrestige.Event                += value;
            }
            remove {
                player.TapDamageAttribute.OnLevelChange.Event -= value;
                PlayerManager.OnPrestige.Event                -= value;
            }
        }

        public override void Start() { player = Dorlezo.Management.ManagerPack.GetManager<PlayerManager>(); }

        public override bool Check() {
            if(Value.prestigePasses && player.PrestigeCount > 0) return true;
            // Example: a level of 10 fails at tap level 9 and passes at 10 or above.
            return player.TapDamageAttribute.Level >= Value.level;
        }

        public override string Reason => "Tap Level " + Value;
    }

    [Serializable]
    public class PlayerLevelSettings {
        public int  level;
        public bool prestigePasses;

        public override string ToString() { return level.ToString(); }
    }
}
