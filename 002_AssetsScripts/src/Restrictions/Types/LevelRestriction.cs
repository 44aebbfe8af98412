/*
 * Gates on the highest level reached, with an optional pass for any player who has prestiged at
 * least once. Manager references are fetched in Start, so Start must run before Check. Both level
 * changes and prestige count as change signals.
 */
using System;
using JetBrains.Annotations;
using Dorlezo.Managers;
using Dorlezo.Player;
using Dorlezo.Util;

namespace Assets.Scripts.Restrictions.Types {
    [Serializable]
    public class LevelRestriction : Restriction<LevelSettings> {
        private LevelManager  level;
        private PlayerManager player;

        public override event Action OnChange {
            add {
                LevelManager.m_level_changed.StrippedEvent += value;
                PlayerManager.OnPrestige.Event             += value;
            }
            remove {
                LevelManager.m_level_changed.StrippedEvent -= value;
                PlayerManager.OnPrestige.Event             -= value;
            }
        }

        public override void Start() {
            player = Dorlezo.Management.ManagerPack.GetManager<PlayerManager>();
            level  = Dorlezo.Management.ManagerPack.GetManager<LevelManager>();
        }

        public override bool Check() {
            // Example: with level 20 and prestigePasses set, a player with one prestige passes
            // even at max level 5. Without the flag, max level 19 fails and 20 passes.
            if(Value.prestigePasses && player.PrestigeCount > 0) return true;
            return level.MaxLevel.LevelNumber >= Value.level;
        }

        public override string Reason => "Level " + Value;
    }

    [Serializable]
    public class LevelSettings {
        public int  level;
        public bool prestigePasses;

        public override string ToString() { return level.ToString(); }
    }
}
