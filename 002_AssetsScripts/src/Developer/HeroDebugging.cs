/*
 * Debug helper whose UnlockAll unlocks every hero the HeroManager reports as locked, using the
 * manager fetched in Start.
 */
using Dorlezo.Heros;
using Dorlezo.Management;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Developer
{
    public class HeroDebugging : MonoBehaviour
    {
        private HeroManager manager;

        private void Start()
        {
            manager = ManagerPack.GetManager<HeroManager>();
        }

        public void UnlockAll()
        {
            // The query is lazy, so each hero's IsUnlocked is read just before that hero is
            // unlocked.
            var locked = manager.Heros.Where(h => !h.IsUnlocked);
            foreach(var hero in locked)
            {
                manager.unlockHero(hero.Definition);
            }
        }
    }
}
