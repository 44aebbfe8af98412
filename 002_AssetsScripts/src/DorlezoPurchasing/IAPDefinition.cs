/*
 * Holds the settings for one in-app purchase: its product id, item category and product type. They
 * are stored in serialized private fields and exposed through read-only properties.
 */
using Assets.Scripts.Shop.Items.IAPItems;

using UnityEngine;

using UnityEngine.Purchasing;

namespace Assets.Scripts.DorlezoPurchasing
{
    [System.Serializable]
    public class IAPDefinition
    {
        public string ProductId { get { return productID; } }
        public IAPItemCategory Category { get { return category; } }
        public ProductType Type { get { return type; } }

        [SerializeField]
        private string productID;

        [SerializeField]
        private IAPItemCategory category;

        [SerializeField]
        private ProductType type;
    }
}
