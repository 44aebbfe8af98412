/*
 * Data asset for one item. It links the item's category, rarity, modification, restriction,
 * material, Spine skin and sprite. Several values are computed on every read. Cost asks the shop
 * cost asset for a price keyed by the category's name and the item's display name. Rewardable
 * depends on that cost, and Available asks the restriction check. Sprite rotation is the
 * category's icon rotation plus the item's own offset.
 */
using Assets.Scripts.Balance;
using Assets.Scripts.Restrictions;
using Assets.Scripts.Shop;
using Assets.Scripts.Shop.ShopCosts;
using Assets.Scripts.Utilities;
using Dorlezo.Balance;
using Dorlezo.Items;
using Dorlezo.Util;
using Dorlezo.Util.LitJson;
using UnityEngine;
using SerializeField = UnityEngine.SerializeField;

namespace Assets.Scripts.Items
{

    [CreateAssetMenu(menuName = "Data/Items/Item")]
    public class ItemDefinition : SerializableObject, IItemDefinition, ISerializableObject
    {

        [SerializeField, DontSerialize]
        private string m_displayName;

        [SerializeField]
        private ShopCostAsset shopCost;

        [SerializeField]
        private CategoryDefinition category;

        [SerializeField]
        private RestrictionCheck restriction;

        [SerializeField]
        private ModificationDefinition modification;

        [SerializeField]
        private RarityDefinition rarity;

        [SerializeField]
        private Material material;

        /// <summary>
        /// The skin picker reads the skeleton through the nested path category.m_skeletonSource, so
        /// it needs a category to be set first.
        /// </summary>
        [SerializeField, SpineSkin(dataField: "category.m_skeletonSource")]
        private string m_skin_name;

        [SerializeField, DontSerialize]
        private Sprite m_sprite;

        [SerializeField, DontSerialize]
        private float m_offset_rotation;

        public ShopCost Cost
        {   
            get
            {
                // Returns null when no cost asset is set or it wraps nothing. Otherwise the price
                // is looked up again on each read.
                if (shopCost == null || shopCost.Asset == null)
                {
                    return null;
                }
                return shopCost.Asset.GetCost(category.Name, DisplayName);
            }
        }

        public string DisplayName
        {
            get
            {
                return m_displayName;
            }
        }

        public string ReadableName
        {
            get
            {
                // Null when the modification reports itself invalid.
                if (!modification.IsValid)
                {
                    return null;
                }
                return modification.ReadableName;
            }
        }

        public bool IsRotated
        {
            get
            {
                // Approximately treats tiny offsets as zero, so an offset of 0.000001 counts as
                // not rotated.
                return !Mathf.Approximately(m_offset_rotation, 0f);
            }
        }

        public float SpriteRotation
        {
            get
            {
                // For example, a category rotation of 90 and an offset of -15 give 75.
                return category.IconRotation + m_offset_rotation;
            }
        }

        public Sprite Sprite
        {
            get
            {
                return m_sprite;
            }
        }

        public ICategoryDefinition Category
        {
            get
            {
                return category;
            }
        }

        public IRarityDefinition Rarity
        {
            get
            {
                return rarity;
            }
        }

        public IModifierDefinition Modifier
        {
            get
            {
                return modification;
            }
        }

        public bool Available
        {
            get
            {
                // Asked again each time, so the answer follows the restriction's current state.
                return restriction.Passed;
            }
        }

        public bool Rewardable
        {
            get
            {
                // Also true when Cost is null, because null is not a CashCost; only items priced
                // in cash are excluded.
                return !(Cost is CashCost);
            }
        }

        public RestrictionCheck Restriction
        {
            get
            {
                return restriction;
            }
        }

        public string Skin
        {
            get
            {
                return m_skin_name;
            }
        }

        public Material Material
        {
            get
            {
                return material;
            }
        }

    }
}
