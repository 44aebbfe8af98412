/*
 * Holds the inspector data for one level set: title colour, icons, background, music, the full
 * enemy list and integer IDs for normal, boss, final-boss and super-loot enemies. When play moves
 * to another set, UnloadUniqueResources unloads this set's music and each enemy whose Spine
 * skeleton resource matches none in the other set. Skeletons are compared through Different, which
 * negates ResourceEquals.
 */
using System.Linq;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Properties;
using Dorlezo.Enemies;
using UnityEngine;

namespace Assets.Scripts.Sets {
    [CreateAssetMenu(menuName = "Data/Level Set Data")]
    public class LevelSet : SerializableObject
    {
        [SerializeField] Color titleColor;
        [SerializeField] SpriteResource icons;
        [SerializeField] Background background;
        [SerializeField] EnemyDefinition[] allEnemies;
        [SerializeField] int[] normalIDs;
        [SerializeField] int[] bossIDs;
        [SerializeField] int finalBossID;
        [SerializeField] int superLootID;
        [SerializeField] AudioResource music;

        public Color TitleColor { get { return titleColor; } }
        public Background Background { get { return background; } }
        public AudioResource Music { get { return music; } }
        public SpriteResource Icons { get { return icons; } }
        public int[] NormalIDs { get { return normalIDs; } }
        public int[] BossIDs { get { return bossIDs; } }
        public int FinalBossID { get { return finalBossID; } }
        public int SuperLootID { get { return superLootID; } }
        public EnemyDefinition[] Enemies { get { return allEnemies; } }

        public void UnloadUniqueResources(LevelSet other)
        {
            music.Unload();

            for (var i = 0; i < allEnemies.Length; i++)
            {
                // superLootID is compared with the array position, so it acts as an index into
                // allEnemies, and that enemy is never unloaded here.
                if (i == superLootID)
                {
                    continue;
                }

                var enemy = allEnemies[i];

                // All is true for an empty list, so if the other set has no enemies, every enemy
                // except the super-loot one is unloaded. If any enemy in the other set shares this
                // enemy's skeleton, All is false and the enemy is kept.
                if (other.allEnemies.All(e => Different(e, enemy)))
                {
                    enemy.Unload();
                }
            }
        }

        private bool Different(EnemyDefinition a, EnemyDefinition b)
        {
            return !a.SpineCharacter.Skeleton.ResourceEquals(b.SpineCharacter.Skeleton);
        }
    }
}
