// Stand-in for the heroes' part of the game scene file (Unity player), built in code: the ranged
// heroes' projectile and the pools of their strikes, the hero metadata, the hero stats menu, and the
// level badge of a card.
using Assets.Scripts.Cards;
using Assets.Scripts.Heros;
using Assets.Scripts.Heros.HeroStrikeEffects;
using Assets.Scripts.UI.Store;
using Assets.Scripts.Utilities.Pool;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class GameScene
    {
        static void Heroes(HeroDisplay heroes, GameObject lightbox, GameObject prefabs)
        {
            // A ranged hero throws its projectile (hidden until launched) from its FIRE bone; where
            // it lands, a strike effect of its kind plays from a pool of copies of the strike template.
            var hero = prefabs.GetComponentInChildren<HeroController>(true).gameObject;
            var projectile = Child(hero, "Projectile");
            projectile.SetActive(false);
            var flight = projectile.AddComponent<HeroProjectile>();
            flight.SkeletonAnimation = projectile.AddComponent<SkeletonAnimation>();
            Set(hero.GetComponent<HeroController>(), "m_projectile", flight);
            var strikes = Child(heroes, "Strikes").AddComponent<HeroStrikePool>();
            var strike = Template<SkeletonAnimation>(prefabs, "HeroStrike");
            strike.AddComponent<PoolableSpineAnimation>();
            Set(strikes, "prefab", strike);
            Set(strikes, "updatePeriod", 0.5f);
            Set(heroes, "strikePool", strikes);

            // The icons of the heroes' attributes that bump tap damage or multiply damage.
            var metadata = new GameObject("HeroMetadata").AddComponent<HeroMetadata>();
            Set(metadata, "damage", Resources.Load<Sprite>("Art/Icons/Damage"));
            Set(metadata, "tapBump", Resources.Load<Sprite>("Art/Icons/TapBump"));

            // A hero's stats: its name, level, DPS and description, a row for its ability and one
            // for ascending.
            var stats = Menu<HeroStats>(lightbox, "HeroStats");
            var content = stats.transform.GetChild(0).gameObject;
            Set(stats, "m_icon", Child(content, "Icon").AddComponent<Image>());
            Set(stats, "m_name", Child(content, "Name").AddComponent<Text>());
            Set(stats, "m_level_text", Child(content, "Level").AddComponent<Text>());
            Set(stats, "m_dps_text", Child(content, "DPS").AddComponent<Text>());
            Set(stats, "m_description", Child(content, "Description").AddComponent<Text>());
            Set(stats, "m_ability_slots", new[] { AbilityRow(content, "Ability") });
            Set(stats, "m_ascend_slot", AbilityRow(content, "Ascend"));
            Set(stats, "ascentSprite", Resources.Load<Sprite>("Art/Icons/Ascend"));
        }

        // A row of the hero stats: icon, title, description and the badge with the level that
        // unlocks it (shown while locked).
        static HeroAbilitySlot AbilityRow(GameObject parent, string name)
        {
            var row = Child(parent, name);
            var slot = row.AddComponent<HeroAbilitySlot>();
            Set(slot, "m_icon", Child(row, "Icon").AddComponent<Image>());
            Set(slot, "m_title", Child(row, "Title").AddComponent<Text>());
            Set(slot, "m_description", Child(row, "Description").AddComponent<Text>());
            var badge = Child(row, "LevelBadge");
            Set(slot, "m_level_req", Child(badge, "Level").AddComponent<Text>());
            Set(slot, "m_level_transform", badge.transform);
            Set(slot, "lockedColor", new Color(0.5f, 0.5f, 0.5f));
            Set(slot, "unlockedColor", Color.white);
            return slot;
        }

        // A card's level shows on its own badge, which hides while the card is unbought.
        static GameObject CardBadge(GameObject card)
        {
            Set(card.GetComponent<CardView>(), "m_level", Child(Child(card, "Badge"), "Level").AddComponent<Text>());
            return card;
        }
    }
}
