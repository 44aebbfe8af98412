namespace Assets.Scripts.EventTracking.Data
{
    using Dorlezo.EventTracking.Triggers;
    using Dorlezo.Util;
    using Shop;
    using UnityEngine;

    /// <summary>
    /// The data used to determine if the trigger should activate after a cost was met.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Events/Balance", fileName = "On Balance Reached")]
    public class BalanceData : EventTriggerData, IBalanceData
    {
        [SerializeField]
        private ShopCostAsset target;

        /// <summary>
        /// Costs are resolved with null arguments, so the target asset must not depend on them.
        /// </summary>
        public ShopCost Target
        {
            get { return target.Asset.GetCost(null, null); }
        }
    }
}
