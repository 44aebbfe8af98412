/*
 * Owns the list of live abilities, builds them from definitions and saved data, ticks them, and
 * routes use, level, unlock and prestige requests to them. Saved data sits in a dictionary keyed
 * by definition GUID in the manager state. Transient copies made by UseTransientAbility join the
 * same list so they get ticked, but they are never saved and drop out once they end. Static events
 * tell listeners when abilities load, are used, change level or change cooldown.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Dorlezo.Managers;
using Dorlezo.Management;
using Dorlezo.Util;
using Dorlezo.Balance;

using NordeVex.Encryption;
using Dorlezo.Util.Store;
using Dorlezo.Util.LitJson;

namespace Dorlezo.PlayerAbilities
{
    public class AbilityManager : Manager<AbilityManagerState, IAbilityManagerData>
    {
        public List<PlayerAbility> Abilities { get; private set; }

        public static readonly DockyardEvent<PlayerAbility[]> m_abilities_loaded = new DockyardEvent<PlayerAbility[]>();
        public static readonly DockyardEvent<IAbilityDefinition> m_ability_used = new DockyardEvent<IAbilityDefinition>();
        public static readonly DockyardEvent<IAbilityDefinition> m_level_changed = new DockyardEvent<IAbilityDefinition>();
        public static readonly DockyardEvent m_ability_cooldown_changed = new DockyardEvent();

        protected override void Start()
        {
            Abilities = new List<PlayerAbility>();

            foreach(IAbilityDefinition def in Data.Definitions)
            {
                string id = def.GUID;

                AbilityData data;
                if(!State.Abilities.TryGetValue(id, out data))
                {
                    data = def.DefaultData;
                    State.Abilities.Add(id, data);
                }

                PlayerAbility ability = def.createInstance(data);
                Abilities.Add(ability);

                // The entry is set to ability.Data because the ability may hold a different data
                // object than the one passed in, and the saved entry must be the object the
                // ability changes.
                State.Abilities[id] = ability.Data;
            }

            // An immediate tick settles abilities whose saved expiry has already passed.
            Update();
        }

        internal override void PostLoad()
        {
            m_abilities_loaded.Fire(Abilities.ToArray());
        }

        internal override void Prestige()
        {
            foreach (PlayerAbility ability in Abilities)
            {
                // The level is recorded before ability.Prestige resets it.
                Analytics.Instance.RecordAbilityLevel(
                    ability.Definition.Name,
                    GameManager.Instance.PlayerManager.PrestigeCount, 
                    ability.Data.Level);

                ability.Prestige();
            }
        }

        internal override void Update()
        {
            foreach (PlayerAbility ability in Abilities)
                ability.update();

            // A transient copy that has ended leaves the list; only the saved abilities stay.
            Abilities.RemoveAll(a => !a.IsActive && !State.Abilities.ContainsValue(a.Data));
        }

        public void levelAbility(IAbilityDefinition definition, int amount)
        {
            PlayerAbility ability = GetAbility(definition);
            ability.levelAbility(amount);

            m_level_changed.Fire(definition);
        }

        public void UnlockAbility(IAbilityDefinition definition)
        {
            Analytics.Instance.UnlockAbility(
                definition.Name,
                GameManager.Instance.PlayerManager.PrestigeCount,
                GameManager.Instance.LevelManager.MaxLevel.LevelNumber,
                GameManager.Instance.PlayerManager.TapDamageAttribute.Level);

            PlayerAbility ability = GetAbility(definition);
            ability.unlockAbility();

            m_level_changed.Fire(definition);
        }

        public void useAbility(IAbilityDefinition definition)
        {
            // Any active ability that lists this definition in BlockWhileActive stops the use.
            if (Abilities.Any((PlayerAbility a) => 
                        a.IsActive && 
                        a.Definition.BlockWhileActive.Any(
                            (blocked) => blocked == definition)))
                return;


            PlayerAbility ability = GetAbility(definition);

            if (!ability.IsUnlocked) return;

            // A resettable ability (by default, one on cooldown) is made READY for the premium
            // reset cost; it is not activated in the same call.
            if (ability.IsReadyToReset)
            {
                ability.clearCooldown();
                Bank.Instance.consumePremium(ability.Definition.ResetCost, "ability reset", definition.Name);
            }
            else if (!ability.IsReady) return;
            else
            {
                ability.activate();
                m_ability_used.Fire(definition);
            }
        }

        public void UseTransientAbility(IAbilityDefinition definition, float duration)
        {
            PlayerAbility ability = GetAbility(definition);

            // The copy starts READY at the saved level with no expiry, so activateTransient sets
            // its real end.
            AbilityData data = new AbilityData(
                DateTime.MaxValue, ability.Data.Level, AbilityState.READY);

            PlayerAbility shadow = definition.createInstance(data);

            // It is added to Abilities so Update ticks it and endTransient runs on expiry; it
            // leaves the list after ending.
            Abilities.Add(shadow);
            shadow.activateTransient(duration);
            // The saved ability is disabled for the same duration; its update re-enables it
            // afterwards.
            ability.disableForOtherTransient(duration);
        }

        public PlayerAbility GetAbility(IAbilityDefinition definition)
        {
            Assert.NotNull(definition, "No definition given!");

            // Start adds the saved abilities before any copy, so a lookup by GUID returns the
            // saved one; the result is null if none matches.
            return Abilities.FirstOrDefault((PlayerAbility a) => (
                a.Definition.GUID == definition.GUID
                ));
        }
        internal T GetAbility<T>() where T : PlayerAbility
        {
            return (T)Abilities.FirstOrDefault((PlayerAbility a) => a is T);
        }

        internal override string Key { get { return "Abilities"; } }
    }

    public class AbilityManagerState : ManagerState
    {
        /// <summary>
        /// Keyed by definition GUID; InitialSetup creates it empty.
        /// </summary>
        [SerializeField]
        internal Dictionary<string, AbilityData> Abilities { get; private set; }

        internal override void InitialSetup()
        {
            Abilities = new Dictionary<string, AbilityData>();
        }
    }
}
