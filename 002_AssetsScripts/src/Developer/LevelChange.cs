/*
 * Debug helper that shifts the current level by a delta through DebugChangeLevel, using the
 * LevelManager fetched when the game starts.
 */
using Dorlezo.Management;
using Dorlezo.Managers;
using UnityEngine;

namespace Assets.Scripts.Developer
{
    public class LevelChange : MonoBehaviour
    {
        private LevelManager manager;

        /// <summary>
        /// Holds the subscribed lambda so OnDestroy can remove the same delegate instance.
        /// </summary>
        private System.Action onGameStart;

        private void Awake()
        {
            GameManager.OnGameStart += onGameStart = () =>
            {
                manager = ManagerPack.GetManager<LevelManager>();
            };
        }

        private void OnDestroy()
        {
            GameManager.OnGameStart -= onGameStart;
        }

        public void ChangeLevel(int delta)
        {
            var level = manager.CurrentLevel.LevelNumber + delta;
            // Results below zero are clamped: level 2 with delta -5 goes to 0.
            level = Mathf.Max(level, 0);
            manager.DebugChangeLevel(level);
        }
    }
}
