/*
 * Inspector-callable buttons that grant gold, premium or alternate currency, or drop a chest.
 * Start only warns outside debug builds and leaves the buttons working.
 */
using Assets.Scripts.Managers;
using NordeVex.Encryption;
using Dorlezo.Chests;
using Dorlezo.Management;
using Dorlezo.Managers;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public class DeveloperMonies : MonoBehaviour
    {
        private void Start()
        {
            if (!Debug.isDebugBuild)
            {
                Debug.LogWarning("Using free money buttons in non-debug build!");
            }
        }
        public void Gold()
        {
            // Example: with 5 gold this adds 100 + 5000 = 5100.
            Bank.Instance.addGold(100 + Bank.Instance.Gold * 1000);
        }

        public void Premium()
        {
            // Example: with 3 premium this adds 10 + 6 = 16.
            Bank.Instance.addPremium(10 + Bank.Instance.Premium * 2, "developer", "developer");
        }

        public void Alternate()
        {
            Bank.Instance.addAlternate(50, "developer", "developer");
        }

        public void Chest()
        {
            ChestManager manager = ManagerPack.GetManager<ChestManager>();
            manager.TempDropChest();
        }
    }
}
