/*
 * Shop item definition that names the ability an item sells, later resolved through
 * AbilityManager.
 */
using Assets.Scripts.Abilities;
using UnityEngine;

namespace Assets.Scripts.Shop.Items.PlayerAbilityItems
{
    public class PlayerAbilityItemDefinition : ShopItemDefinition
    {
        [SerializeField]
        private AbilityDefinition definition;

        public AbilityDefinition Ability { get { return definition; } }
    }
}
