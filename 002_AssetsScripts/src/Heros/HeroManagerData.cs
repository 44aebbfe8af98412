/*
 * Holds the serialized hero configuration (balance start values, revive timing, hero definitions
 * and balance rows) and exposes it through IHeroManagerData. The two Reorderable classes give the
 * generic list concrete serializable types for the fields below.
 */
using Assets.Scripts.Management;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Properties;
using Dorlezo.Heros;
using System;
using UnityEngine;

namespace Assets.Scripts.Heros
{
    [Serializable]
    public class ReorderableHero : ReorderableList<HeroAvatarDefinition>
    {

    }

    [Serializable]
    public class ReorderableHeroBalance : ReorderableList<HeroBalanceData>
    {

    }

    public class HeroManagerData : ManagerData, IHeroManagerData
    {
		//////////// Balance
		[SerializeField]
		private int balanceStartId;

		[SerializeField]
		private UnityBigInteger balanceStartCost;

		[SerializeField]
        private UnityTimeSpan reviveTimePerLevel;
    	
    	[SerializeField]
        private int reviveLevelMax;

		[SerializeField]
        private int reviveLevelStart;

		//////////// Data
		[SerializeField]
        private ReorderableHero definitions;

		[SerializeField]
        private ReorderableHeroBalance balanceData;

        public TimeSpan ReviveTimePerLevel
        {
            get { return reviveTimePerLevel.ToTimeSpan(); }
        }

        public int ReviveLevelMax
        {
            get { return reviveLevelMax; }
        }

        public int ReviveLevelStart
        {
            get { return reviveLevelStart; }
        }
        
		/// <summary>
		/// Each read clones every definition asset with Instantiate into a new array, so two reads
		/// give distinct objects and runtime changes leave the assets untouched; read once and keep
		/// the result when the same objects are needed.
		/// </summary>
		public IHeroDefinition[] Definitions
        {
            get
            {
                IHeroDefinition[] instances = new IHeroDefinition[definitions.List.Count];
                for (int i = 0; i < definitions.List.Count; ++i)
                {
                    instances[i] = Instantiate(definitions.List[i]);
                }
                return instances;
            }
        }

		public IHeroBalanceData[] BalanceData
        {
            // A new array of the same balance entries on each read.
            get { return balanceData.List.ToArray (); }
        }

		public int BalanceStartID
        {
            get { return balanceStartId; }
        }

		public Dorlezo.GameMath.BigInteger BalanceStartCost
        {
			get { return balanceStartCost.Value; }
		}
    }

}
