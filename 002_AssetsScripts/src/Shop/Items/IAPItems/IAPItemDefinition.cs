/*
 * Serialized data for an in-app-purchase shop item: the IAP definition it sells and its tier,
 * which defaults to NO_TIER until set.
 */
using Assets.Scripts.DorlezoPurchasing;
using static NordeVex.Promotions.Promotions;
using UnityEngine;

namespace Assets.Scripts.Shop.Items.IAPItems
{
    public class IAPItemDefinition : ShopItemDefinition
    {
        [SerializeField]
        IAPDefinition iap;

        [SerializeField]
        IAP_TIER m_tier = IAP_TIER.NO_TIER;
        public IAP_TIER Tier { get { return m_tier; } }

        public IAPDefinition IAP { get { return iap; } }
    }
}
