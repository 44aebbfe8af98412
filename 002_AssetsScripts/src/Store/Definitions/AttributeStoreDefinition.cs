/*
 * Asset holding the store icon and description for one attribute, exposing them through the
 * attribute and store definition interfaces.
 */
using Assets.Scripts.Utilities;
using Dorlezo.PlayerAbilities;
using UnityEngine;

namespace Assets.Scripts.Store.Definitions
{
    /// <summary>
    /// Adds a "Data/Attribute" entry to the asset creation menu.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Attribute")]
    public class AttributeStoreDefinition : SerializableObject, IAttributeDefinition, IStoreDefinition
    {
        [SerializeField]
        private Sprite m_store_icon;
        [SerializeField]
        private string m_description;

        public string Description
        {
            get { return this.m_description; }
        }

        public Sprite StoreIcon
        {
            get { return this.m_store_icon; }
        }
    }
}
