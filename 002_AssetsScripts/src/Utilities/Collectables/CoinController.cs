/*
 * Credits a BigInteger gold pickup to the Bank and shows its amount in readable form. It then
 * clears the amount, stops its coroutines and calls remove.
 */
using Dorlezo.Managers;

namespace Assets.Scripts.Utilities.Collectables
{
    public class CoinController : LerpingCollectable<Dorlezo.GameMath.BigInteger>
    {
        protected override string getDisplayAmount()
        {
            return amount.ToReadable(4, 2, string.Empty, false);
        }

        protected override void Collect()
        {
            Bank.Instance.addGold(amount);
            amount = 0;
            StopAllCoroutines();
            remove();
        }
    }
}
