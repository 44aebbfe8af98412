/*
 * Credits a ProtectedInt premium-currency pickup to the Bank along with its item ID and type. It
 * then clears the amount, stops its coroutines and calls remove.
 */
using NordeVex.Encryption;
using Dorlezo.Managers;

namespace Assets.Scripts.Utilities.Collectables
{
    public class PremiumController : LerpingCollectable<ProtectedInt>
    {
        protected override string getDisplayAmount()
        {
            return amount.ToString();
        }

        protected override void Collect()
        {
            Bank.Instance.addPremium(amount, ItemID, ItemType);
            amount = 0;
            StopAllCoroutines();
            remove();
        }
    }
}
