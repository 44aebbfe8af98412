/*
 * Serializable chest cost settings: the length of one cost period in minutes and the cost charged
 * for each period.
 */
using System;
using Dorlezo.Chests;
using UnityEngine;

namespace Assets.Scripts.Chests
{
    [Serializable]
    public class ChestData : IChestData
    {
        [SerializeField]
        private int costPeriodMinutes;

        [SerializeField]
        private int costPerPeriod;

        public int CostPeriodMinutes
        {
            get { return costPeriodMinutes; }
        }

        public int CostPerPeriod
        {
            get { return costPerPeriod; }
        }
    }
}
