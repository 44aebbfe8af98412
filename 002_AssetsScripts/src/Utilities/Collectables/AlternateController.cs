/*
 * Credits an alternate-currency pickup of BigInteger size to the Bank along with its item ID and
 * type. It then clears the amount, stops its coroutines and calls remove.
 */
using Dorlezo.Managers;

namespace Assets.Scripts.Utilities.Collectables
{
    public class AlternateController : LerpingCollectable<Dorlezo.GameMath.BigInteger>
    {
        protected override string getDisplayAmount()
        {
            return amount.ToString();
        }

        protected override void Collect()
        {
            Bank.Instance.addAlternate(amount, ItemID, ItemType);
            amount = 0;
            StopAllCoroutines();
            remove();
        }
    }
}
