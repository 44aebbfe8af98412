/*
 * Maps level numbers to level sets and updates the scene when the level or the enemy changes.
 * LoadLevel picks a set through GetSet and passes it to the enemy loader. When the set differs
 * from the previous one, it applies the new background and unloads what the old set doesn't share,
 * then closes the intro panel. ChangeEnemy picks music and scale by enemy type, asks the loader to
 * show the enemy, sets the name label and raises the enemy events. TransitionAway announces the
 * next level's set in its title colour, and Next and Previous step currentLevel, with Previous
 * stopping at 1.
 */
using System;
using Assets.Scripts.Effects;
using Assets.Scripts.UI;
using Dorlezo.Enemies;
using Dorlezo.Managers;
using Dorlezo.Management;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Sets
{
    public class LevelSetSelector : MonoBehaviour
    {
        #region inspector

        [SerializeField] int levelsPerSet;
        [SerializeField] ReorderableLevelSet sets = null;

        [SerializeField]
        LevelSetResource dungeonSet;
        

        [SerializeField]
        BackgroundApplicator background;

        [SerializeField]
        SkeletonAnimation enemyRenderer;

        [SerializeField]
        Text m_enemy_name;

        [SerializeField]
        private Vector3 m_boss_scale = Vector3.one;

        [SerializeField]
        private Vector3 m_miniboss_scale = Vector3.one;

        [SerializeField]
        private Vector3 m_default_scale = Vector3.one;

        [SerializeField]
        Jukebox jukebox;

        [SerializeField]
        AudioClip bossMusic;

        [SerializeField]
        SetIntro m_set_into;

        [SerializeField]
        EnemyEvent onNewEnemy;

        #endregion

        /// <summary>
        /// Starts with an empty handler, so ChangeEnemy can invoke it without a null check.
        /// </summary>
        public event Action<EnemyDefinition> OnAnyEnemy = d => { };

        LevelSet set;
        int setLevel;
        int currentLevel;

        LevelManager m_level_manager;

        [SerializeField]
        EnemyLoader enemyLoader;

        /// <summary>
        /// True until the first ChangeEnemy call finishes. That call passes true to the loader and
        /// skips onNewEnemy, but OnAnyEnemy still fires.
        /// </summary>
        bool isFirstEnemy = true;

        public void prestige()
        {

        }

        public void LoadLevel(int level)
        {
            if (m_level_manager == null)
            {
                m_level_manager = ManagerPack.GetManager<LevelManager>();
            }

            currentLevel = level;

            // Kept so the old set can be compared with the new one and unloaded after the new one
            // is loaded.
            var previousSet = set;

            set = GetSet(level);
            enemyLoader.LoadLevel(set, false);

            // This is a reference comparison: when GetSet returns the same object, the background
            // and the loaded resources are left as they are.
            if (previousSet != set)
            {
                background.Apply(set.Background);

                // On the first load there is no previous set to unload.
                if (previousSet != null)
                {
                    UnloadOld(previousSet);
                }
            }

            m_set_into.closeInto();
        }

        void UnloadOld(LevelSet oldSet)
        {
            // This must run after set holds the new set, so that enemies whose skeletons the new
            // set still uses stay loaded. Unity's UnloadUnusedAssets and a forced garbage
            // collection then free whatever is no longer referenced.
            oldSet.UnloadUniqueResources(set);

            Resources.UnloadUnusedAssets();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public void TransitionAway()
        {
            var level = currentLevel + 1;

            var upcomingSet = GetSet(level);

            // Each colour channel from 0 to 1 becomes two hex digits for a rich-text colour tag,
            // and alpha is dropped. For example, r=1, g=0.5, b=0 gives FF7F00, because
            // 0.5*255=127.5 truncates to 127 (7F).
            var colorPrefix = string.Format(
                "{0}{1}{2}",
                ((int) (upcomingSet.TitleColor.r * 255f)).ToString("X2"),
                ((int)(upcomingSet.TitleColor.g * 255f)).ToString("X2"),
                ((int)(upcomingSet.TitleColor.b * 255f)).ToString("X2"));

            var message = string.Format("Now Entering <color=#{0}>{1}</color>", colorPrefix, upcomingSet.name);

            m_set_into.showIntro("Level Completed", message);
        }

        public LevelSet GetSet(int level)
        {
            // Levels are 1-based, so the subtraction makes level 1 the first level of set 0.
            level--;

            // With levelsPerSet 5 and 3 sets, level 12 becomes 11, 11/5 floors to 2, giving index
            // 2. Level 16 becomes 15, which floors to 3, and 3 % 3 wraps back to set 0. The method
            // expects level ≥ 1: level 0 floors to -1, and C#'s % keeps the sign, so the index is
            // -1.
            int setIndex = Mathf.FloorToInt((float)level / levelsPerSet) % sets.List.Count;

            return sets.List[setIndex].Load();
        }

        public void LoadDungeon()
        {
            set = dungeonSet.Load();
            setLevel = 0;

            background.Apply(set.Background);
            m_set_into.closeInto();

            // The dungeon set becomes set, so the next LoadLevel treats it as previousSet and
            // unloads whatever the new set doesn't share.
            enemyLoader.LoadLevel(set, true);
        }

        public void ChangeEnemy(IEnemy enemy)
        {
            Vector3 scale = m_default_scale;

            // Bosses play the dedicated boss clip, and the other types reload the set's music.
            // Only bosses and minibosses show a banner and get a non-default scale, and any other
            // enum value throws.
            switch (enemy.EnemyType)
            {
                case EnemyType.Boss:
                    StageStatus.Instance.showBanner(enemy.EnemyType);
                    jukebox.PlayTrack(bossMusic);
                    scale = m_boss_scale;
                    break;

                case EnemyType.MiniBoss:
                    StageStatus.Instance.showBanner(enemy.EnemyType);
                    jukebox.PlayTrack(set.Music.Load());
                    scale = m_miniboss_scale;
                    break;

                case EnemyType.SuperLoot:
                    jukebox.PlayTrack(set.Music.Load());
                    break;

                case EnemyType.Normal:
                    jukebox.PlayTrack(set.Music.Load());
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            // isFirstEnemy is read here, before it is cleared at the end of the method.
            var definition = enemyLoader.ShowEnemy(
                enemy.EnemyType,
                setLevel,
                scale,
                isFirstEnemy);

            m_enemy_name.text = definition.EnemyName.ToUpper();

            if (!isFirstEnemy)
            {
                onNewEnemy.Invoke(definition);
            }
            OnAnyEnemy(definition);

            isFirstEnemy = false;
        }

        public void KillEnemy()
        {
            enemyLoader.KillEnemy();
        }

        public void Next()
        {
            LoadLevel(currentLevel + 1);
        }

        public void Previous()
        {
            // Clamped so the level never drops below 1, which GetSet requires.
            LoadLevel(Math.Max(1, currentLevel - 1));
        }
    }
}
