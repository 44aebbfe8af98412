/*
 * Scene-wide lookup from a cost's runtime type to its display data, a sprite and a colour theme. A
 * single instance registers itself in Awake, and a second one throws. GetData finds the entry
 * whose type string equals the cost's class name, such as "GoldCost", and asserts when the
 * instance, the cost or the entry is missing.
 */
using System.Linq;
using Assets.Scripts.UI.ColorTools;
using NordeVex.InAppPurchase;
using static NordeVex.Promotions.Promotions;
using Dorlezo.Util;
using UnityEngine;

namespace Assets.Scripts.Shop
{
    public class ShopCostMetaData : MonoBehaviour
    {
        [SerializeField]
        ShopCostData[] entries;

        static ShopCostMetaData instance;

        void Awake()
        {
            if (instance != null)
                throw new System.Exception("No! I must be the one and only RewardData!");

            instance = this;
        }

        internal static ShopCostData GetData(ShopCost cost)
        {
            Assert.NotNull(instance, "ShopCost metadata net yet loaded");
            Assert.NotNull(cost, "Null cost given");
            var entry = instance.entries.FirstOrDefault(
                e => e.Type == cost.GetType().Name);
            Assert.NotNull(entry, "No data entry found for " + cost.GetType().Name);
            return entry;
        }
    }

    [System.Serializable]
    class ShopCostData
    {
        [SerializeField]
        string type;
        [SerializeField]
        Sprite sprite;
        [SerializeField]
        ColorThemeDefinition theme;

        public string Type { get { return type; } }

        public Sprite Sprite { get { return sprite; } }

        public ColorThemeDefinition Theme { get { return theme; } }
    }
}
