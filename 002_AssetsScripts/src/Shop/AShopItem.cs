using System;
using UnityEngine;

namespace Assets.Scripts.Shop
{
    /// <summary>
	/// Base class for shop items that handles stuff like the buy button, descriptions, name, etc.
	/// All shop items that have a Definition which extends ShopItemDefinition should inherit from ShopItem<>,
	/// otherwise they can NOT work with the ShopList.
	/// </summary>
	public abstract class AShopItem : MonoBehaviour
    {
        /// <summary>
        /// Raised when the item's "new" flag flips, in either direction.
        /// </summary>
        public abstract event Action NewStatusChanged;


        /// <summary>
        /// Initializes this shop item with definition data.
        /// </summary>
        /// <param name="definition">The data of this item.</param>
        /// <exception cref="System.ArgumentException">Thrown if the definition is not the right type.</exception>
        public abstract void Initialize(ShopItemDefinition definition);

        /// <summary>
        /// Forces updating the visible state of this item.
        /// </summary>
        /// <param name="visible">Whether or not this upgrade is visible.</param>
        public abstract void SetVisible(bool visible);

        public abstract ShopItemDefinition ItemDefinition { get; }
        public abstract RectTransform TutorialMarker { get; }
        public abstract bool New { get; }
    }
}
