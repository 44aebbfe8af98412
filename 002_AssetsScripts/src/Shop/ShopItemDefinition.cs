using Assets.Scripts.Restrictions;
using Assets.Scripts.Tutorials;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Extensions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Shop
{
    /// <summary>
    /// The base class for all shop items. Handles visible conditions, icon and prefab.
    /// </summary>
    public class ShopItemDefinition : SerializableObject
    {
        // Serialized privates
        [SerializeField]
        protected Sprite icon;
        [SerializeField]
        private GameObject prefab;
        [SerializeField]
        private bool grayWhenInvisible;
        [SerializeField]
        protected RestrictionCheck visibleRestriction;
        [SerializeField]
        private TutorialDefinition completeOnBuy;


        /// <summary>
        /// The condition this item must satisfy before it is visible.
        /// </summary>
        public RestrictionCheck VisibleRestriction
        {
            get { return this.visibleRestriction; }
        }
        /// <summary>
        /// The tutorial that should be completed when this is purchased.
        /// </summary>
        public TutorialDefinition CompleteOnBuy
        {
            get { return this.completeOnBuy; }
        }

        /// <summary>
        /// Whether or not to gray out this item or to hide it when it is invisible.
        /// </summary>
        public bool GrayWhenInvisible
        {
            get { return this.grayWhenInvisible; }
        }

        /// <summary>
        /// The prefab must carry an AShopItem whose generic type matches this definition's type, or
        /// Initialize rejects it.
        /// </summary>
        public AShopItem CreateInstance()
        {
            var shopItem = this.prefab.CreateInstance<AShopItem>();
            shopItem.Initialize(this);
            return shopItem;
        }
        /// <summary>
        /// The icon sprite of this item.
        /// </summary>
        public virtual Sprite Icon
        {
            get { return this.icon; }
        }
    }
}
