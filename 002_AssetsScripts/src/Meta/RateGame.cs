using Assets.Scripts;
using Dorlezo.Managers;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Meta
{
    public class RateGame : MonoBehaviour
    {
        [SerializeField]
        private int reward;

        [SerializeField]
        private StoreEntry[] stores;

        private const string REWARDED_KEY = "RateGameRewarded";

        /// <summary>
        /// Opens the store page for the running platform, granting the reward first when it is
        /// positive and not yet granted.
        /// </summary>
        public void Show()
        {
            var store = stores.FirstOrDefault(s => s.platform == Application.platform);
            if (store == null)
            {
                Debug.LogWarning("No store entry for " + Application.platform);
                return;
            }

            // The reward is granted on the first call only, before the page opens and whether or
            // not the player goes on to rate.
            if(reward > 0 && PlayerPrefs.GetInt(REWARDED_KEY, 0) == 0)
            {
                Bank.Instance.addPremium(reward, "rate game", "meta incentive");
                PlayerPrefs.SetInt(REWARDED_KEY, 1);
            }

            // The URL is the store prefix with the bundle ID appended, so storeURL must end where
            // the ID begins.
            string url = store.storeURL + store.bundleID;
            Application.OpenURL(url);
        }
    }

    [System.Serializable]
    public class StoreEntry
    {
        public RuntimePlatform platform;
        public string storeURL;
        public string bundleID;
    }
}
