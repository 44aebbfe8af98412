using Dorlezo.GameMath;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.Util;

namespace Dorlezo.Player
{
    /// <summary>
    /// While enabled, each tap drops Effect times the current enemy's gold; the coin is credited
    /// when it is collected.
    /// </summary>
    public class TapGoldManager : Manager<TapGoldManagerState, IManagerData>
    {
        public static readonly DockyardEvent<BigInteger> OnDropGold = new DockyardEvent<BigInteger>();

        private float m_effect;

        public bool Enabled { get; private set; }

        public void Enable(float effect)
        {
            m_effect = effect;
            Enabled = true;
        }

        public void Disable()
        {
            Enabled = false;
        }

        internal void tap()
        {
            if (Enabled && EnemyManager.EnemyExists)
                OnDropGold.Fire(BigInteger.MultiplyFloating(EnemyManager.Enemy.GoldValue, m_effect));
        }

        internal override string Key { get { return "tap-gold"; } }
    }

    public class TapGoldManagerState : ManagerState
    {
        internal override void InitialSetup() { }
    }
}
