/*
 * Gives an attribute's sprite through a scene singleton set in Awake, so that object must be awake
 * before calls.
 */
using UnityEngine;

namespace Assets.Scripts.Heros
{
    public class HeroMetadata : MonoBehaviour
    {

        [SerializeField]
        private Sprite damage;

        [SerializeField]
        private Sprite tapBump;

        private static HeroMetadata instance;

        void Awake()
        {
            instance = this;
        }

        public static Sprite GetAttributeSprite(AttributeDefinition attribute)
        {
            // A tap bump wins; a multiplier of 1.0 falls through to Icon.
            if (attribute.TapDamageBump > 0.001f) return instance.tapBump;
            if (attribute.DamageMultiplier > 1.01) return instance.damage;
            return attribute.Icon;
        }

    }
}
