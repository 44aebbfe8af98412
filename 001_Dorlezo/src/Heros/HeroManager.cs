/*
 * Builds one Hero per definition at start, pairing each with its saved state by index and giving
 * it a cumulative balance cost. It then drives the heroes every frame: each unlocked hero advances
 * by scaled delta time, then attacks when ready or revives when its timer allows. Every change to
 * levels, unlocks, attributes, deaths or revivals ends by re-summing the damage per second of
 * unlocked, living heroes into the static HeroDPS and firing the DPS and tap-bump events. When a
 * connection exists, a death strikes a random eligible hero; offline, deaths only add to a capped
 * death debt kept in the saved state.
 */
namespace Dorlezo.Heros
{
    using Dorlezo.GameMath;
    using Dorlezo.Managers;
    using Dorlezo.Management;
    using Dorlezo.Timing;
    using Dorlezo.Util;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The hero manager keeps track of the players heros, their levels, deaths and revivals,
    /// and their combined damage per second.
    /// </summary>
    public sealed class HeroManager : Manager<HeroManagerState, IHeroManagerData>
    {
        /// <summary>
        /// Cap on the death debt that killHero builds up while there is no connection.
        /// </summary>
        public const int MAX_DEAD = 3;

        /// <summary>
        /// Indexed in the same order as Data.Definitions and State.Heros, and built in Start, so
        /// members that read it must run after Start.
        /// </summary>
        private Hero[] m_heros;

        public static readonly DockyardEvent<IHero[]> m_hero_setup = new DockyardEvent<IHero[]>();
        public static readonly DockyardEvent<IHero> m_hero_attack = new DockyardEvent<IHero>();
        public static readonly DockyardEvent m_total_dps_changed = new DockyardEvent();
        public static readonly DockyardEvent m_hero_unlocked = new DockyardEvent();
        /// <summary>
        /// Starts with an empty handler so it can be invoked without a null check.
        /// </summary>
        public static event Action m_tap_bump_changed = () => { };

        public static bool HeroesSetUp
        {
            get;
            private set;
        }

        /// <summary>
        /// Static, so one total is shared by every HeroManager, and updateHeroDPS keeps it current.
        /// </summary>
        public static BigInteger HeroDPS
        {
            get;
            internal set;
        }

        public IHero[] Heros
        { 
            get { return m_heros; }
        }

        public int UnlockedCount
        {
            get;
            private set;
        }

        public int DeadCount
        {
            get;
            private set;
        }

        public int DeathDebt { get { return State.DeathDebt; } }

        /// <summary>
        /// Scales the current HeroDPS by the summed factor: a factor of 0.5 with a HeroDPS of 1000
        /// gives a bump of 500.
        /// </summary>
        public BigInteger CalculateTapDamageBump()
        {
            float factor = GetTapDamageBumpFactor();
            return BigInteger.MultiplyFloating(HeroDPS, factor);
        }

        /// <summary>
        /// Adds up the per-hero factors of unlocked, living heroes; with no such hero, Sum yields
        /// 0, and so does the bump.
        /// </summary>
        public float GetTapDamageBumpFactor()
        {
            return Heros.Where(h => h.IsUnlocked && h.State.Alive).Cast<Hero>().Select(a => a.CalculateTapDamageBump()).Sum();
        }

        protected override void Start()
        {
            // Cost and ID advance cumulatively across heroes: with a start cost of 10 and
            // multipliers of 2 then 3, the first hero costs 20 and the second 60, while IDs count
            // up from BalanceStartID.
            var balance_cost = Data.BalanceStartCost;
            var balance_id_counter = Data.BalanceStartID;

            var definitions = Data.Definitions;
            m_heros = new Hero[definitions.Length];

            for (int i = 0; i < m_heros.Length; i++)
            {
                var def = definitions[i];
                var state = GetHeroState(i, def);

                def.BalanceID = balance_id_counter++;
                // BalanceData is read at the same index as the definitions, so it needs at least
                // as many entries.
                balance_cost *= Data.BalanceData[i].CostMultiplier;
                def.InitialCost = balance_cost;

                m_heros[i] = new Hero(def, state);

                // DeadCount is not saved itself, so it is rebuilt from the loaded states.
                if (!m_heros[i].State.Alive)
                {
                    DeadCount++;
                }
            }

            // Counts and DPS are computed before the setup event, so listeners see final values.
            UpdateCount();
            damageStatChange();
            raiseHeroSetup();
        }

        private void UpdateCount()
        {
            UnlockedCount = Heros.Count(h => h.IsUnlocked);
        }

        /// <summary>
        /// Reuses the saved state at index i. Otherwise it creates a locked default with one
        /// attribute slot per definition attribute and appends it, and that state lands at index i
        /// because Start raises i by one per call.
        /// </summary>
        private HeroState GetHeroState(int i, IHeroDefinition def)
        {
            HeroState state;
            if (i < State.Heros.Count)
            {
                state = State.Heros[i];
            }
            else
            {
                state = HeroState.Default;
                state.AttributeStates = new HeroAttributeState[def.Attributes.Length];
                State.Heros.Add(state);
            }
            return state;
        }

        internal override void Prestige()
        {
            // Levels are recorded before each hero resets, because the reset clears them; a locked
            // hero is reported as level 0.
            for (int i = 0; i < m_heros.Length; i++)
            {
                var hero = m_heros[i];
                Analytics.Instance.RecordHeroLevel(hero.Name, GameManager.Instance.PlayerManager.PrestigeCount, hero.IsUnlocked ? hero.Level : 0);
                hero.Prestige();
            }

            UpdateCount();
            // Heroes come back alive from prestige, so the dead count and the offline death debt
            // are cleared along with them.
            DeadCount = 0;
            State.DeathDebt = 0;
            m_tap_bump_changed();
        }

        public void damageStatChange()
        {
            // Each hero refreshes its own damage first, so the total then sums fresh values.
            foreach (var hero in m_heros) { hero.updateDamage(); }

            updateHeroDPS();
        }

        /// <summary>
        /// Hero time advances by DeltaTime times the saved Speed, so a Speed of 2 runs hero timers
        /// twice as fast.
        /// </summary>
        internal override void Update()
        {
            for (int i = 0; i < m_heros.Length; i++)
            {
                var hero = m_heros[i];

                if (hero != null && hero.IsUnlocked)
                {
                    hero.update(Time.DeltaTime * State.Speed);

                    // A ready attack takes the frame. Revival is checked only when no attack
                    // happens, which includes frames where EnemyManager pauses time.
                    if (hero.ReadyToAttack && !EnemyManager.PauseTime)
                    {
                        HeroAttack(hero);
                    }
                    else if (hero.ReviveReady)
                    {
                        reviveHero(hero);
                    }
                }
            }
        }

        /// <summary>
        /// Counts only unlocked, living heroes; both events fire even when the total is unchanged.
        /// </summary>
        private void updateHeroDPS()
        {
            BigInteger amount = 0;
            for (int i = 0; i < m_heros.Length; i++)
            {
                if (m_heros[i].IsUnlocked && m_heros[i].State.Alive)
                {
                    amount += m_heros[i].DamagePerSecond;
                }
            }

            HeroDPS = amount;
            m_total_dps_changed.Fire();
            m_tap_bump_changed();
        }

        /// <summary>
        /// Increases the specified hero's level (unless hero is ready to evolve in which case it will evolve).
        /// </summary>
        /// <param name="definition">The definition of the hero to increase the level of.</param>
        /// <param name="level_count">The number of levels requested.</param>
        /// <returns>The number of levels actually applied.</returns>
        public int levelHero(IHeroDefinition definition, int level_count)
        {
            var hero = GetInternalHero(definition);

            // Caps the request so a level-up stops at the next attribute: at level 8, with the
            // attribute at level 10, a request for 25 becomes 2.
            if (hero.HasNextAttribute)
            {
                var attribute = hero.NextAttribute;
                var nextReq = hero.LevelRequiredForAttribute(attribute);
                var count = nextReq - hero.Level;
                level_count = ExtraMath.Min(count, level_count);
            }

            // For multi-level requests, when ReadyToEvolveAt reports true for the target level,
            // the count is cut so the hero lands exactly on EvolveLevel.
            if (level_count > 1)
            {
                if (hero.ReadyToEvolveAt(hero.Level + level_count))
                {
                    level_count = hero.EvolveLevel - hero.Level;
                }
            }

            // An evolution uses up the whole call and counts as one level, whatever was requested.
            if (hero.ReadyToEvolve)
            {
                level_count = 1;
                hero.evolve();
            }
            else
            {
                hero.increaseLevel(level_count);
            }

            // Callers should charge for the returned count, since it may be smaller than the
            // requested level_count.
            updateHeroDPS();

            return level_count;
        }

        public void unlockHero(IHeroDefinition definition)
        {
            // Analytics is recorded first, and UnlockedCount rises before the hero unlocks; the
            // DPS total and the unlocked event follow.
            Analytics.Instance.UnlockHero(
                definition.Name, GameManager.Instance.PlayerManager.PrestigeCount,
                GameManager.Instance.LevelManager.MaxLevel.LevelNumber,
                GameManager.Instance.PlayerManager.TapDamageAttribute.Level);

            UnlockedCount++;
            Hero hero = GetInternalHero(definition);
            hero.unlock();
            updateHeroDPS();
            m_hero_unlocked.Fire();
        }

        public IHero GetHero(IHeroDefinition definition)
        {
            return GetInternalHero(definition);
        }

        /// <summary>
        /// Matches by definition name and returns the first hero with that name, or null when none
        /// matches.
        /// </summary>
        internal Hero GetInternalHero(IHeroDefinition definition)
        {
            return m_heros.FirstOrDefault(h => h.Definition.Name == definition.Name);
        }

        public void unlockAttribute(IHeroDefinition definition)
        {
            Hero hero = GetInternalHero(definition);
            hero.unlockAttribute();
            updateHeroDPS();
        }

        #region Hero Battle

        /// <summary>
        /// With no enemy the attack is spent as a miss; otherwise listeners hear of it before the
        /// hero's own attack runs.
        /// </summary>
        private void HeroAttack(Hero hero)
        {
            if (!EnemyManager.EnemyExists)
            {
                hero.MissAttack();
            }
            else
            {
                raiseHeroAttack(hero);
                hero.Attack();
            }
        }

        public void killHero()
        {
            // Offline, no hero dies: each call adds one to the debt, up to MAX_DEAD, so a debt of
            // 3 stays 3.
            if (!Time.HasConnection)
            {
                State.DeathDebt = Math.Min(State.DeathDebt + 1, HeroManager.MAX_DEAD);
                return;
            }

            List<int> candidates = new List<int>();
            for (int i = 0; i < m_heros.Length; i++)
            {
                if (m_heros[i].State.Alive && m_heros[i].IsUnlocked)
                {
                    candidates.Add(i);
                }
            }

            if (candidates.Count == 0)
            {
                //There are no heroes that can die
                return;
            }

            // Picks uniformly among unlocked, living heroes; the upper bound of Next is exclusive,
            // so every index in candidates can be drawn.
            int index = candidates[GameManager.Random.Next(0, candidates.Count)];
            var hero = m_heros[index];

            if (hero != null)
            {
                hero.die(CalculateDeathDuration());
            }
            else
            {
                return;
            }

            // DPS is recomputed after the death so the fallen hero's damage drops out of the
            // total.
            updateHeroDPS();
            DeadCount++;
        }

        /// <summary>
        /// The duration is ReviveTimePerLevel times the current level, clamped to ReviveLevelMax,
        /// minus ReviveLevelStart, with a floor of 1. With a start of 5 and a max of 100, level 30
        /// gives 25 units and level 3 gives 1.
        /// </summary>
        private TimeSpan CalculateDeathDuration()
        {
            int level = ManagerPack.GetManager<LevelManager>().CurrentLevel.LevelNumber;
            level = Math.Min(level, Data.ReviveLevelMax) - Data.ReviveLevelStart;
            level = Math.Max(level, 1);
            return new TimeSpan(Data.ReviveTimePerLevel.Ticks * level);
        }

        public void reviveHero(IHeroDefinition definition)
        {
            reviveHero(GetInternalHero(definition));
        }

        /// <summary>
        /// Revives the hero, lowers DeadCount and recomputes DPS so the hero's damage counts again.
        /// </summary>
        private void reviveHero(Hero hero)
        {
            hero.revive();
            DeadCount--;
            updateHeroDPS();
        }

        #endregion

        /// <summary>
        /// HeroesSetUp turns true only after the setup event fires, so handlers running during Fire
        /// still read false.
        /// </summary>
        private void raiseHeroSetup()
        {
            if (m_hero_setup != null)
            {
                m_hero_setup.Fire(Heros);
            }
            HeroesSetUp = true;
        }

        private void raiseHeroAttack(IHero hero)
        {
            if (m_hero_attack != null) { m_hero_attack.Fire(hero); }
        }

        internal override string Key { get { return "Heros"; } }
    }
}
