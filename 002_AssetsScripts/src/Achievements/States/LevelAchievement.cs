/*
 * Achievement step met once the current level number reaches a configured level; Start must run
 * first to fetch the LevelManager, and progress subscriptions are forwarded to the static
 * level-changed event.
 */
using System;
using Assets.Scripts.Utilities;
using Dorlezo.Achievements;
using Dorlezo.GameMath;
using Dorlezo.Management;
using Dorlezo.Managers;
using UnityEngine;

namespace Assets.Scripts.Achievements.States
{
	[CreateAssetMenu(menuName = "Data/Achievement States/Level")]
	public class LevelAchievement:AchievementState
	{
		[SerializeField] int level;

		LevelManager levelManager;

		public override event Action OnProgress
		{
			add { LevelManager.m_level_changed.StrippedEvent += value; }
			remove { LevelManager.m_level_changed.StrippedEvent -= value; }
		}

        public override void Start()
	    {
	        levelManager = ManagerPack.GetManager<LevelManager>();
        }

        public override bool Evaluate()
        {
            return levelManager.CurrentLevel.LevelNumber >= level;
        }

        public override string GoalText
		{
			get { return "Reach Level " + level; }
		}

        public override float Progress
        {
            // Both sides are cast to float first, so level 5 of 20 gives 0.25 rather than 0; the
            // value goes above 1 once the level is passed.
            get { return (float)levelManager.CurrentLevel.LevelNumber / (float)level; }
        }

        public override string ProgressText
        {
			get { return levelManager.CurrentLevel.LevelNumber + "/" + level; }
		}
	}
}
