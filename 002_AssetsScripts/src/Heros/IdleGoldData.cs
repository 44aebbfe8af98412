/*
 * Manager data for idle gold that holds one inspector-set maximum duration and hands it out as a
 * TimeSpan.
 */
using Assets.Scripts.Management;
using Assets.Scripts.Utilities.Properties;
using Dorlezo;
using Dorlezo.Balance;
using Dorlezo.Heros;
using Dorlezo.Management;
using System;
using UnityEngine;

namespace Assets.Scripts.Heros
{
    public class IdleGoldData : ManagerData, IIdleGoldData
    {
        [SerializeField]
        private UnityTimeSpan maximumTime;

        public TimeSpan MaximumTime
        {
            get
            {
                // Converted on every read, so each caller gets a TimeSpan built from the
                // serialized value.
                return maximumTime.ToTimeSpan();
            }
        }

    }
}
