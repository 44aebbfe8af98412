/*
 * Runs the clone as a timer driven by Update. Enable resets the clock and fires OnCloneStart, and
 * the first StartClonePeriod seconds pass with no attacks. After that, sets repeat, each attack
 * hitting the enemy through EnemyManager for the effect times the player's current tap damage. The
 * set events mark every set, and Disable only stops the ticking.
 */
using Dorlezo.GameMath;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.Util;
using Time = Dorlezo.Timing.Time;

namespace Dorlezo.Player
{
    /// <summary>
    /// The player's clone. Once enabled it appears for StartClonePeriod seconds, then attacks in
    /// sets of AttacksPerSet taps, each set AttackSetPeriod long with its first attack after
    /// FirstAttackDelay, until disabled. Each attack deals Effect times the tap damage.
    /// </summary>
    public class CloneManager : Manager<CloneManagerState, ICloneManagerData>
    {
        public static readonly DockyardEvent OnCloneStart = new DockyardEvent();
        public static readonly DockyardEvent OnCloneEnd = new DockyardEvent();
        public static readonly DockyardEvent OnSetStart = new DockyardEvent();
        public static readonly DockyardEvent OnSetEnd = new DockyardEvent();

        /// <summary>
        /// Multiplier given to Enable, applied to the tap damage read at each attack.
        /// </summary>
        private float m_effect;
        private float m_time;
        private bool m_in_set;
        private int m_attacks;

        public bool Enabled { get; private set; }

        public void Enable(float effect)
        {
            m_effect = effect;
            m_time = 0;
            m_in_set = false;
            Enabled = true;
            OnCloneStart.Fire();
        }

        public void Disable()
        {
            Enabled = false;
            OnCloneEnd.Fire();
        }

        internal override void Update()
        {
            if (!Enabled)
                return;

            m_time += Time.DeltaTime;
            if (!m_in_set)
            {
                if (m_time < Data.StartClonePeriod)
                    return;
                startSet();
            }

            // Attacks after the first are evenly spaced. With AttackSetPeriod 5, FirstAttackDelay
            // 1 and 4 attacks, spacing is 1 and attacks land at 1, 2, 3 and 4 seconds, so the last
            // one always falls one spacing before the set ends. A long frame that passes several
            // due times fires them all at once.
            float spacing = (Data.AttackSetPeriod - Data.FirstAttackDelay) / Data.AttacksPerSet;
            while (m_attacks < Data.AttacksPerSet && m_time >= Data.FirstAttackDelay + m_attacks * spacing)
            {
                m_attacks++;
                BigInteger damage = BigInteger.MultiplyFloating(ManagerPack.GetManager<PlayerManager>().TapDamageAttribute.CurrentLevelValue, m_effect);
                EnemyManager.damageEnemy(damage, false, DamageSource.CLONE, 1f);
            }

            // Restarting sets the clock to zero, so time past AttackSetPeriod in this frame is not
            // carried into the next set.
            if (m_time >= Data.AttackSetPeriod)
            {
                OnSetEnd.Fire();
                startSet();
            }
        }

        private void startSet()
        {
            m_in_set = true;
            m_time = 0;
            m_attacks = 0;
            OnSetStart.Fire();
        }

        internal override string Key { get { return "clone"; } }
    }

    public class CloneManagerState : ManagerState
    {
        internal override void InitialSetup() { }
    }
}
