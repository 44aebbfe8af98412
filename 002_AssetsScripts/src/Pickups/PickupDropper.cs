using Assets.Scripts.Movement;
using Assets.Scripts.UI;
using Assets.Scripts.Utilities.Extensions;
using Dorlezo.Player;
using Dorlezo.Statistics;
using Dorlezo.Timing;
using Dorlezo.Util.Extensions;
using Spine;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Time = Dorlezo.Timing.Time;

namespace Assets.Scripts.Pickups
{
    /// <summary>
    /// Should exist as n overlay on the screen. Will handle the dropping and reward calculation of the chest. Behaves
    /// as an advert, and will expire after a certain amount of time.
    /// </summary>
    public class PickupDropper : MonoBehaviour
    {
        /// <summary>
        /// the chest sprite for the ad dialog
        /// </summary>
        [SerializeField] private Sprite m_sprite;

        [SerializeField]
        private float rewardTime;

        [SerializeField]
        private SkeletonAnimation characterDisplay;

        [SerializeField]
        private GameObject pickupPrefab;

        [SerializeField]
        private string dropBone;

        [SpineAnimation]
        [SerializeField]
        private string fullAnimation;

        [SpineAnimation]
        [SerializeField]
        private string emptyAnimation;

        [SerializeField]
        private UnityEvent m_OnEnter;

        [SerializeField]
        private UnityEvent onFinished;

        private RewardTier tier;

        private float remainingTime;

        [SerializeField]
        private AudioSource m_AudioSource;

        [SerializeField]
        private AudioClip m_EntryClip;

        [SerializeField]
        private AudioClip m_HoverClip;

        [SerializeField]
        private AudioClip m_ExitClip;

        private bool m_finished;

        private void Awake()
        {
            // A prestige hides the dropper without the exit sound.
            PlayerManager.OnPrestige.Event += Hide;
        }

        public void Deploy(RewardTier pickupTier)
        {
            tier = pickupTier;
            // Each deploy restarts the full lifetime; past rewardTime seconds it finishes with no
            // chest dropped.
            remainingTime = rewardTime;

            characterDisplay.Skeleton.SetSkin(tier.skin);
            characterDisplay.state.SetAnimation(0, fullAnimation, true);

            m_finished = false;

            m_OnEnter.Invoke();

            StartCoroutine(playSound());
        }

        IEnumerator playSound()
        {
            m_AudioSource.clip = m_EntryClip;
            m_AudioSource.Play();

            // Wait until the entrance sound has finished playing
            yield return new WaitForSeconds(m_AudioSource.clip.length);

            m_AudioSource.clip = m_HoverClip;
            m_AudioSource.Play();
            // Only the hover clip loops; finish clears loop again before playing the exit clip.
            m_AudioSource.loop = true;
        }

        /// <summary>
        /// Signal that the dropper should drop!
        /// </summary>
        public void Drop()
        {
            characterDisplay.state.SetAnimation(0, emptyAnimation, true);
            Bone bone = characterDisplay.Skeleton.FindBone(dropBone);

            // The bone position is in the skeleton's local space, so it is turned into world space
            // to spawn the chest under the character's drop point.
            Vector3 spawnPos = characterDisplay.transform.TransformPoint(new Vector3(bone.worldX, bone.WorldY));
            Debug.DrawLine(spawnPos, Vector3.zero, Color.red, 1.0f, false);

            Chest chest = pickupPrefab.CreateInstance<Chest>();
            chest.Deploy(spawnPos, OnChestOpen, tier.skin);
            chest.transform.SetParent(transform.parent);
            
            // Dropping ends the dropper at once, the same way as running out of time, so Update
            // stops counting down.
            finish();

            StatisticsManager.AddToStatistic(Statistic.ChestsOpened, 1);
        }

        /// <summary>
        /// Will be called when the chest spawned is open. We should hand over the calculation
        /// of the rewards to the relevant view
        /// </summary>
        private void OnChestOpen(Vector3 position)
        {
            // Random picks among what passes both filters; if every reward is filtered out nothing
            // remains to pick from.
            PickupDefinition reward = tier.rewards
                .Where(r => !r.RequiresAd || Time.HasConnection) // If requires ad make sure you are connected
                .Where(r => r.Ready) //only take rewards that are ready
                .Random();

            if (reward.RequiresAd)
            {
                // The reward is only applied from the confirm callback; declining the dialog does
                // nothing.
                AdConfirmationDialog.ShowDialog(m_sprite, reward, delegate
                {
                    RewardConfirmed(position, reward);
                }, delegate {});
            }
            else
            {
                reward.Apply(position);
                PickupStatus.Instance.DisplayReward(reward);
            }
        }

        void RewardConfirmed(Vector3 position, PickupDefinition reward)
        {
            reward.Apply(position);
            PickupStatus.Instance.DisplayReward(reward);
        }

        void Update()
        {
            if (m_finished)
                return;

            remainingTime -= UnityEngine.Time.deltaTime;
            // m_finished guards this so finish runs once, not on every later frame.
            if (remainingTime < 0.0f)
                finish();
        }

        void finish()
        {
            // Stops the entry sound's wait, so the hover clip cannot replace the exit clip.
            StopAllCoroutines();
            m_AudioSource.clip = m_ExitClip;
            m_AudioSource.loop = false;
            m_AudioSource.Play();

            Hide();
        }

        void Hide()
        {
            // onFinished is raised before the flag is set, so listeners see the dropper still
            // unfinished.
            onFinished.Invoke();

            m_finished = true;
        }
    }
}
