/*
 * Inspector settings for the chest manager: slot count, chest pool, cost data, tutorial chest,
 * tutorial length and drop time, exposed through IChestManagerData.
 */
using System;
using Assets.Scripts.Management;
using Dorlezo.Chests;
using UnityEngine;
using Dorlezo.Util;

namespace Assets.Scripts.Chests
{
    public class ChestManagerData : ManagerData, IChestManagerData
    {
        [SerializeField]
        private int chestSlots;

        [SerializeField]
        private ChestDefinition[] chests;

        [SerializeField]
        private ChestData chestData;

        [SerializeField]
        private ChestDefinition tutorialChest;

        [SerializeField]
        private int tutorialLength;

        [SerializeField]
        private float chestDropTime;

        public int ChestSlots
        {
            get { return chestSlots; }
        }

        public IChestData ChestData
        {
            get { return chestData; }
        }

        public IChestDefinition[] Chests
        {
            get { return chests; }
        }

        public IChestDefinition TutorialChest
        {
            get { return tutorialChest; }
        }

        public int TutorialLength
        {
            get { return tutorialLength; }
        }

        public TimeSpan ChestDropTime
        {
            // Stored in seconds and converted on each read. Example: 90 gives 1 minute 30 seconds.
            get { return TimeSpan.FromSeconds(chestDropTime); }
        }
    }
}
