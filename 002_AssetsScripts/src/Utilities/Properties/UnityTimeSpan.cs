using System;
using UnityEngine;

namespace Assets.Scripts.Utilities.Properties
{
    /// <summary>
    /// A TimeSpan the inspector can hold, since Unity does not serialize TimeSpan. The parts add
    /// up, so 90 minutes reads as 1:30:00.
    /// </summary>
    [Serializable]
    public class UnityTimeSpan
    {
        [SerializeField]
        private int days;
        [SerializeField]
        private int hours;
        [SerializeField]
        private int minutes;
        [SerializeField]
        private float seconds;

        public TimeSpan ToTimeSpan()
        {
            return new TimeSpan(days, hours, minutes, 0) + TimeSpan.FromSeconds(seconds);
        }
    }
}
