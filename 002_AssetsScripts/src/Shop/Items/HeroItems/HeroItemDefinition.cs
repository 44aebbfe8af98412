/*
 * Shop definition that links a hero avatar. Its icon falls back to the base icon when no avatar is
 * linked, and Hero may only be assigned while it is still unset, as checked by Assert.Null.
 */
using Assets.Scripts.Heros;
using Dorlezo.Util;
using UnityEngine;

namespace Assets.Scripts.Shop.Items.HeroItems
{
    [CreateAssetMenu(menuName = "Data/Heros/Avatar")]
    public class HeroItemDefinition : ShopItemDefinition
    {
        [SerializeField] HeroAvatarDefinition definition;

        public override Sprite Icon
        {
            get { return definition != null ? definition.StoreIcon : base.Icon; }
        }

        public HeroAvatarDefinition Hero
        {
            get { return definition; }
            set
            {
                Assert.Null(definition, "Hero already set! Currently " + definition + " set to: " + value);
                definition = value;
            }
        }
    }
}
