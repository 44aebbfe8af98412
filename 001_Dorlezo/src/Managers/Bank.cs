/*
 * Holds the three currency balances in a BankState saved under the key "Bank". Every add, spend
 * and prestige reset goes through one private change method per currency, which updates the state
 * first and then fires that currency's event, so listeners read the new balance. Premium and
 * alternate changes report to Analytics first, tagged with the caller's item ID and type. The
 * spend methods make no affordability check; the canAfford methods are separate queries.
 */
using Dorlezo.GameMath;
using Dorlezo.Management;
using Dorlezo.Util;
using Dorlezo.Util.LitJson;
using NordeVex.Encryption;

namespace Dorlezo.Managers
{
    /// <summary>
    /// The player's wallet: gold, premium and alternate (shards). Every change fires its balance
    /// event with the new balance and the change. Prestige empties the gold only.
    /// </summary>
    public class Bank : ManagerSingleton<BankState, Bank>
    {
        /// <summary>
        /// Static, so subscribers can attach before any Bank is built, and every instance shares
        /// them.
        /// </summary>
        public static readonly DockyardEvent<BigInteger, BigInteger> m_gold_balance_change = new DockyardEvent<BigInteger, BigInteger>();
        public static readonly DockyardEvent<ProtectedInt, ProtectedInt> m_premium_balance_change = new DockyardEvent<ProtectedInt, ProtectedInt>();
        public static readonly DockyardEvent<BigInteger, BigInteger> m_alternate_balance_change = new DockyardEvent<BigInteger, BigInteger>();

        /// <summary>
        /// The base constructor makes this the Bank.Instance that GameManager uses.
        /// </summary>
        public Bank() { }

        public BigInteger Gold { get { return State.Gold; } }
        public ProtectedInt Premium { get { return State.Premium; } }
        public BigInteger Alternate { get { return State.Alternate; } }

        /// <summary>
        /// Fires each balance with a zero change so listeners show the loaded values at startup.
        /// </summary>
        protected override void Start()
        {
            m_gold_balance_change.Fire(Gold, 0);
            m_premium_balance_change.Fire(Premium, 0);
            m_alternate_balance_change.Fire(Alternate, 0);
        }

        public bool canAffordGold(BigInteger amount) { return State.Gold >= amount; }
        public bool canAffordPremium(int amount) { return State.Premium >= amount; }
        public bool canAffordAlternate(BigInteger amount) { return State.Alternate >= amount; }

        public void addGold(BigInteger amount) { changeGold(amount); }
        /// <summary>
        /// Subtracting from zero gives the negated amount: consuming 30 from a balance of 100
        /// leaves 70 and fires a change of -30.
        /// </summary>
        public void consumeGold(BigInteger amount) { changeGold((BigInteger)0 - amount); }

        public void addPremium(int amount, string itemID, string itemType)
        {
            Analytics.Instance.IAPGetPremium(itemID, itemType, amount);
            changePremium(amount);
        }

        public void consumePremium(int amount, string itemID, string itemType)
        {
            Analytics.Instance.IAPSpendPremium(itemID, itemType, amount);
            changePremium(-amount);
        }

        public void addAlternate(BigInteger amount, string itemID, string itemType)
        {
            Analytics.Instance.IAPGetAlternate(itemID, itemType, (float)amount.Value);
            changeAlternate(amount);
        }

        public void consumeAlternate(BigInteger amount, string itemID, string itemType)
        {
            Analytics.Instance.IAPSpendAlternate(itemID, itemType, (float)amount.Value);
            changeAlternate((BigInteger)0 - amount);
        }

        private void changeGold(BigInteger delta)
        {
            State.Gold += delta;
            m_gold_balance_change.Fire(State.Gold, delta);
        }

        private void changePremium(int delta)
        {
            State.Premium = State.Premium + delta;
            m_premium_balance_change.Fire(State.Premium, delta);
        }

        private void changeAlternate(BigInteger delta)
        {
            State.Alternate += delta;
            m_alternate_balance_change.Fire(State.Alternate, delta);
        }

        internal override void Prestige()
        {
            // Passing minus the whole balance zeroes it through the normal path, so a balance of
            // 500 fires a new balance of 0 with a change of -500.
            changeGold((BigInteger)0 - State.Gold);
        }

        /// <summary>
        /// Setup reads the save under this key and Save writes it there, so renaming the key leaves
        /// earlier saves unread.
        /// </summary>
        internal override string Key { get { return "Bank"; } }
    }

    public class BankState : ManagerState
    {
        [SerializeField]
        internal BigInteger Gold { get; set; }
        [SerializeField]
        internal ProtectedInt Premium { get; set; }
        [SerializeField]
        internal BigInteger Alternate { get; set; }

        /// <summary>
        /// A fresh game starts with all three balances at zero.
        /// </summary>
        internal override void InitialSetup()
        {
            Gold = 0;
            Premium = 0;
            Alternate = 0;
        }
    }
}
