/*
 * Achievement step met once the number of purchased cards reaches a configured count; Start must
 * run first to fetch the CardManager, and progress subscriptions are tied to the card tree
 * changing.
 */
using System;
using Assets.Scripts.Cards;
using Assets.Scripts.Utilities;
using Dorlezo.Achievements;
using Dorlezo.GameMath;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.PlayerCards;
using UnityEngine;

namespace Assets.Scripts.Achievements.States
{
	[CreateAssetMenu(menuName = "Data/Achievement States/Skills")]
	public class SkillsAchievement: AchievementState
	{
		[SerializeField] int count;

        public override event Action OnProgress
		{
			add { CardManager.TreeChanged.Event += value; }
			remove { CardManager.TreeChanged.Event -= value; }
		}

        CardManager cardManager;

        public override void Start()
        {
            cardManager = ManagerPack.GetManager<CardManager>();
        }

        public override bool Evaluate()
        {
            return cardManager.GetPurchasedCount() >= count;
        }


        public override string GoalText
		{
			get { return "Own " + count+" skills"; }
		}

		public override float Progress
		{
			// Float division, so 3 purchased of 10 gives 0.3; each read recounts purchases through
			// the manager.
			get { return (float)cardManager.GetPurchasedCount() / (float)count; }
		}

        public override string ProgressText
        {
			get { return cardManager.GetPurchasedCount()+"/"+count; }
		}
	}
}
