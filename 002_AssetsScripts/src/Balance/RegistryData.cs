/*
 * Registry asset listing entries whose base values are built lazily into a dictionary keyed by
 * each entry's object name on first access and then reused.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Management;
using Dorlezo.Balance;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts.Balance
{
    [CreateAssetMenu(menuName = "Data/Registry Data")]
    public class RegistryData : ManagerData, IRegistryData
    {
        public RegistryEntry[] entries;

        private Dictionary<string, GenericRegistryValue> cache;

        public Dictionary<string, GenericRegistryValue> BaseValues
        {
            get
            {
                if (cache == null)
                {
                    cache = new Dictionary<string, GenericRegistryValue>();
                    // Null slots are skipped; two entries with the same name make Add throw, and
                    // edits made after the cache exists are not picked up.
                    foreach (var entry in entries.Where(e => e != null))
                    {
                        cache.Add(entry.name, entry.GetValue());
                    }
                }
                return cache;
            }
        }
    }
}
