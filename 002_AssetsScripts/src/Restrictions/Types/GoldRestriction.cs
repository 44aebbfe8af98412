/*
 * Passes when the bank holds at least the configured gold amount, and relays the bank's
 * gold-change event as its change signal. Example: a value of 1000 with 999 in the bank fails.
 */
using System;
using Dorlezo.GameMath;

namespace Assets.Scripts.Restrictions.Types {
    [Serializable]
    public class GoldRestriction : Restriction<BigInteger> {
        public override event Action OnChange {
            add    { Dorlezo.Managers.Bank.m_gold_balance_change.StrippedEvent += value; }
            remove { Dorlezo.Managers.Bank.m_gold_balance_change.StrippedEvent -= value; }
        }

        public override bool Check() { return Dorlezo.Managers.Bank.Instance.Gold >= Value; }

        public override string Reason => Value.ToReadable(4, 2, string.Empty, false) + " gold in bank";
    }
}
