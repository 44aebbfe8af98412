/*
 * Runs a coroutine that, once the game has started, waits a random period between minRewardPeriod
 * and maxRewardPeriod scaled by a registry multiplier. It then spawns a random dropper prefab at a
 * random spawn point, with a reward tier chosen by weight. Pause and Resume nest through a counter
 * that freezes the countdown. When the app regains focus long enough after the last stored drop,
 * timeMultiplier changes the rate of the current countdown until the next drop resets it.
 */
using Assets.Scripts.Utilities.Extensions;
using Dorlezo.Balance;
using Dorlezo.Timing;
using Dorlezo.Util;
using Dorlezo.Util.Extensions;
using System;
using System.Collections;
using UnityEngine;
using Time = Dorlezo.Timing.Time;

namespace Assets.Scripts.Pickups
{
    /// <summary>
    /// Manages the spawning of pickups
    /// </summary>
    public class PickupDealer : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key holding the server time of the last drop, stored as DateTime ticks in a
        /// string.
        /// </summary>
        [SerializeField]
        string firstSinceOpenKey = "pd-last-drop-time";

        private DynamicValue<float> periodMultiplier;
        [SerializeField]
        private Transform[] spawns;

        [SerializeField]
        private GameObject[] dealerPrefabs;

        [SerializeField]
        private RewardTier[] tiers;

        [SerializeField]
        private float firstSinceOpenMultiplier;

        [SerializeField]
        private float firstSinceOpenTime;

        [SerializeField]
        private float minRewardPeriod;
        [SerializeField]
        private float maxRewardPeriod;

        private float timeMultiplier;

        /// <summary>
        /// Nesting counter: each Pause adds one and each Resume removes one, and the countdown only
        /// advances at zero.
        /// </summary>
        private int pause;
        private int debug_totalPauses;

        void Awake()
        {
            timeMultiplier = 1.0f;

            GameManager.OnGameStart += Init;
        }

        /// <summary>
        /// Stopping all coroutines first keeps a single DropRewards loop running across disable and
        /// enable cycles.
        /// </summary>
        private void OnEnable()
        {
            StopAllCoroutines();
            StartCoroutine(DropRewards());
        }

        private void OnApplicationFocus(bool focusState)
        {
            if (!focusState)
                return;

            StartCoroutine(CheckForQuickDrop());
        }

        private IEnumerator CheckForQuickDrop()
        {
            // Server time is needed below, so this polls every half second until a connection
            // exists.
            while (!Time.HasConnection)
            {
                yield return new WaitForSeconds(0.5f);
            }

            DateTime lastDropTime;

            //see if this is the first drop time
            if (!PlayerPrefs.HasKey(firstSinceOpenKey))
            {
                // With no stored drop, MinValue makes the span below exceed any threshold, so the
                // first check applies the multiplier.
                lastDropTime = DateTime.MinValue;
            }
            else
            {
                lastDropTime = new DateTime(long.Parse(PlayerPrefs.GetString(firstSinceOpenKey)));
            }

            //get the time since the last reward was sent out.
            TimeSpan span = Time.ServerNow - lastDropTime;
            if (span > TimeSpan.FromSeconds(firstSinceOpenTime))
            {
                timeMultiplier = firstSinceOpenMultiplier;
            }
        }

        private void Init()
        {
            periodMultiplier = Registry.GetValue<float>("pickups.period-multiplier");
        }

        private IEnumerator DropRewards()
        {
            while (!GameManager.Started)
                yield return 0;

            yield return new WaitForSeconds(1.0f);

            while (gameObject.activeInHierarchy && enabled)
            {
                float delay = UnityEngine.Random.Range(minRewardPeriod, maxRewardPeriod) * periodMultiplier;

                while(delay > 0.0f)
                {
                    yield return 0;

                    if (pause > 0)
                        continue;
                    
                    // Dividing by timeMultiplier rescales the countdown: with a multiplier of 0.5,
                    // a 60 second delay runs out after 30 real seconds.
                    delay -= UnityEngine.Time.deltaTime * (1.0f / timeMultiplier);
                }

                // A drop skipped for lack of connection still ends this cycle, and the loop draws
                // a new delay.
                DropReward();
            }
        }

        private void DropReward()
        {
            //can't drop
            if (!Time.HasConnection)
                return;

            //find the game object that should be instanced
            PickupDropper dropper = dealerPrefabs.Random().CreateInstance<PickupDropper>();

            //find the tier at random to be spawned
            RewardTier tier = tiers.RandomByWeight(t => t.weight);
            dropper.Deploy(tier);

            dropper.transform.SetParent(transform);

            dropper.transform.position = spawns.Random().position;

            // Resets the focus multiplier and records this drop's server time for the next
            // CheckForQuickDrop.
            timeMultiplier = 1.0f;
            PlayerPrefs.SetString(firstSinceOpenKey, Time.ServerNow.Ticks.ToString());
        }

        public void Pause()
        {
            pause++;
            debug_totalPauses ++;
        }

        public void Resume()
        {
            pause--;
            Assert.False(pause < 0, "Invalid pause state: " + pause + " total: " + debug_totalPauses);
        }
    }
}
