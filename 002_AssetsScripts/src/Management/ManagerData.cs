/*
 * A data asset that gives managers two settings, an update flag and an update interval. Both come
 * from serialized fields and are read-only.
 */
using Dorlezo.Management;
using UnityEngine;

namespace Assets.Scripts.Management
{
    public class ManagerData : Utilities.Properties.UnityDataAsset, IManagerData
    {
        [SerializeField]
        private bool update;

        [SerializeField]
        private float updateInterval;

        public bool Update { get { return update; } }

        public float UpdateInterval { get { return updateInterval; } }
    }
}
