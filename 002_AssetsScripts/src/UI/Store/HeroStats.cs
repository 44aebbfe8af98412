/*
 * Fills a lightbox panel with one hero's details and abilities. Awake stores the panel in a static
 * field, so Show works only after that Awake and targets the last panel to wake. Show asks the
 * lightbox to display the panel, then setHero copies in name, icon, level, readable DPS and
 * description. It fills one ability slot per attribute and sets the fixed ascend slot.
 */
using Dorlezo.Heros;

using Assets.Scripts.Utilities.Extensions;
using Assets.Scripts.Heros;
using Assets.Scripts.Lightbox;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Store {

    public class HeroStats : LightboxObject {

        private static HeroStats instance;

        [SerializeField] protected Image m_icon;
        [SerializeField] protected Text m_name;
        [SerializeField] protected Text m_level_text;
        [SerializeField] protected Text m_dps_text;
        [SerializeField] protected Text m_description;
        [SerializeField] protected HeroAbilitySlot[] m_ability_slots;
        [SerializeField] protected HeroAbilitySlot m_ascend_slot;
        [SerializeField] protected Sprite ascentSprite;

        protected override void Awake() {
            base.Awake();
            instance = this;
        }

        public void setHero(IHero hero) {
            // The hero's definition must be a HeroAvatarDefinition, otherwise this cast throws
            // InvalidCastException.
            HeroAvatarDefinition hero_def = (HeroAvatarDefinition)hero.Definition;
            m_name.text = hero_def.Name;
            m_icon.sprite = hero_def.StoreIcon;
            m_level_text.text = hero.Level.ToString();
            m_dps_text.text = hero.DamagePerSecond.ToReadable();
            m_description.text = hero_def.Description;

            AttributeDefinition[] attributes = hero_def.WrappedAttributes;
            // The definition's attribute count indexes both m_ability_slots and hero.Attributes,
            // so each must have at least that many entries.
            for (int i = 0; i < attributes.Length; i++) {
                m_ability_slots[i].setHeroData(
                    HeroMetadata.GetAttributeSprite(attributes[i]),
                    attributes[i].Name,
                    hero.Attributes[i].Description,
                    hero.Attributes[i].Definition.LevelRequired + hero.EvolutionModifier,
                    hero.Attributes[i].IsUnlocked);
            }

            // The ascend slot counts as unlocked once the hero has evolved at least once, and
            // always shows a requirement of 1000.
            m_ascend_slot.setHeroData(ascentSprite, "Ascend", "Ascend your hero for a huge boost in damage!", 1000, hero.EvolutionCount > 0);

        }

        public static void Show(IHero hero) {
            Lightbox.Lightbox.Instance.showNext(instance);
            instance.setHero(hero);
        }

    }
}
