/*
 * Achievement step met once the bank's gold reaches a configured minimum; progress events come
 * straight from the bank's static gold-balance change event, and no Start setup is needed since
 * the bank is reached through its static instance.
 */
using System;
using Assets.Scripts.Utilities.Properties;
using Dorlezo.Achievements;
using Dorlezo.GameMath;
using Dorlezo.Managers;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts.Achievements.States
{
    [CreateAssetMenu(menuName = "Data/Achievement States/Gold")]
    public class GoldAchievement : AchievementState
	{
		[SerializeField] UnityBigInteger minimumGold;

		public override event Action OnProgress {
			add { Bank.m_gold_balance_change.StrippedEvent += value; }
			remove { Bank.m_gold_balance_change.StrippedEvent -= value; }
		}

        public override bool Evaluate()
        {
            return Bank.Instance.Gold >= minimumGold.Value;
        }

		public override string GoalText
		{
			get { return "Collect " + minimumGold.Value.ToReadable()+" gold"; }
		}

		public override float Progress
		{
			// Divides the underlying values of current gold and the minimum, then converts the
			// quotient to float.
			get { return (float)(Bank.Instance.Gold.Value / minimumGold.Value.Value); }
		}

        public override string ProgressText
        {
			get { return Bank.Instance.Gold.ToReadable() + "/" + minimumGold.Value.ToReadable(); }
		}
	}
}
