/*
 * Shows the result of opening a chest. When ChestManager raises OnChestOpened, ChestOpened fills
 * the item texts, icon, rarity colours and enable button from the reward and sets the Animator
 * reveal bool. After openDelay it plays the chest skeleton's open animation, which hands over to
 * its looping opened animation when it completes. At that point the reward is only stored as an
 * ID. FinishChestGet or Equip collects it later, and both check the rewarded flag so a reward is
 * collected once per opened chest.
 */
using Assets.Scripts.Items;
using Assets.Scripts.Lightbox;
using Assets.Scripts.Rewards;
using Assets.Scripts.Utilities;
using Dorlezo.Chests;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.Rewards;
using Dorlezo.Util.Extensions;
using Spine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Chests
{
    /// <summary>
    /// Displays a revealed chest
    /// </summary>
    public class ChestRevealDisplay : MonoBehaviour
    {
        [SerializeField]
        private Animator anim;

        /// <summary>
        /// Name of the Animator bool parameter that ChestOpened sets to true.
        /// </summary>
        [SerializeField]
        private string reveal;

        [SerializeField]
        private float openDelay;

        [SerializeField]
        private SkeletonAnimation skeletonAnimation;

        [SerializeField]
        private GameObject tapBlocker;

        [SerializeField, Header("Display")]
        private Button enableRewardButton;

        [SerializeField]
        private Text enableRewardDescription;

        [SerializeField]
        private Text[] itemNames;

        [SerializeField]
        private Text[] itemRarities;

        [SerializeField]
        private Text[] itemDescriptions;

        [SerializeField]
        private RarityMapper[] rarityColors;

        [SerializeField]
        private Image itemIcon;

        [SerializeField]
        private UnityEvent onOpen;

        [SerializeField]
        private UnityEvent onReveal;

        [SerializeField]
        private AudioSource raritySource;

        /// <summary>
        /// The skeleton we're using
        /// </summary>
        private ChestSkeleton skeleton;

        /// <summary>
        /// Reset to false on every ChestOpened and set by FinishChestGet, so collection runs once
        /// for each chest shown.
        /// </summary>
        private bool rewarded;

        private int currentReward;

        /// <summary>
        /// Subscribe to events
        /// </summary>
        private void Awake()
        {
            ChestManager.OnChestOpened.Event += ChestOpened;
        }

        /// <summary>
        /// Unsubscribe from events
        /// </summary>
        private void OnDestroy()
        {
            ChestManager.OnChestOpened.Event -= ChestOpened;
        }

        /// <summary>
        /// Called when a chest is opened and an item is given
        /// </summary>
        private void ChestOpened(ChestSlot chestSlot, int rewardID)
        {
            rewarded = false;

            // Stored because OpenAnimation and OpenedAnimation run later, from the timer and the
            // Spine callback, and read the skeleton then.
            skeleton = ((ChestDefinition) chestSlot.State.ChestDefinition).Skeleton;
            anim.SetBool(reveal, true);

            // The Spine open animation starts openDelay seconds after the Animator reveal bool is
            // set, not at the same moment.
            PermaTime.SetTimer(openDelay, OpenAnimation);

            onOpen.Invoke();
            tapBlocker.SetActive(true);
            currentReward = rewardID;

            var reward = RewardManager.GetReward(rewardID);
            Show(reward);
            // The rarity sound clip is only assigned here; this class never plays raritySource
            // itself.
            raritySource.clip = ((RarityDefinition) reward.Rarity).Audio;
        }

        /// <summary>
        /// Play the spine animation
        /// </summary>
        private void OpenAnimation()
        {
            skeletonAnimation.state.SetAnimation(0, skeleton.OpenAnimation, false);
            // OpenedAnimation removes itself on its first call, so each open switches to the
            // looping animation once.
            skeletonAnimation.state.Complete += OpenedAnimation;
            onReveal.Invoke();
        }

        /// <summary>
        /// Loop the opened animation once the open animation completes
        /// </summary>
        private void OpenedAnimation(Spine.AnimationState state, int trackIndex, int loopCount)
        {
            // Unsubscribing first matters because Complete fires again at the end of every loop of
            // the looping opened animation.
            skeletonAnimation.state.Complete -= OpenedAnimation;
            skeletonAnimation.state.SetAnimation(0, skeleton.OpenedAnimation, true);
        }

        /// <summary>
        /// Show the details of the reward
        /// </summary>
        private void Show(Reward reward)
        {
            itemNames.ForEach(i => i.text = reward.ReadableName);
            itemRarities.ForEach(i => i.text = reward.Rarity.Name);
            itemDescriptions.ForEach(i => i.text = reward.ReadableDescription);
            rarityColors.ForEach(r => r.Apply(reward.Rarity));

            var rewardDefinition = (RewardDefinition) reward.Data.Definition;
            itemIcon.sprite = rewardDefinition.GetBigSprite(reward);

            var rotation = rewardDefinition.Rotation(reward);
            // Only the z axis is set, so the icon turns within the UI plane by the definition's
            // per-reward angle in degrees.
            itemIcon.transform.eulerAngles = new Vector3(0f, 0f, rotation);

            HandleEnableable(reward);
        }

        /// <summary>
        /// Set up an enable button for the item if needed
        /// </summary>
        private void HandleEnableable(Reward reward)
        {
            //Enable button IF we've unlocked an enableable item
            enableRewardButton.gameObject.SetActive(reward.Enablable);
            // Non-enableable rewards only hide the button; its old description and listener are
            // left as they were.
            if (!reward.Enablable) return;
            enableRewardDescription.text = reward.EnableDescription;

            // The same button is reused for every chest opened, so clearing its listeners stops
            // earlier rewards from being equipped as well.
            enableRewardButton.onClick.RemoveAllListeners();
            enableRewardButton.onClick.AddListener(() => Equip(reward));
        }

        /// <summary>
        /// Collects the reward once and closes the lightbox
        /// </summary>
        public void FinishChestGet()
        {
            // Returns early once Equip or an earlier call has already collected this chest's
            // reward.
            if (rewarded)
            {
                return;
            }
            
            // Uses the reward ID stored by ChestOpened, not a reward object.
            RewardManager.CollectReward(currentReward, "chest", true);
            rewarded = true;
            Lightbox.Lightbox.Instance.ClearSolo();
        }

        /// <summary>
        /// Equips the item
        /// </summary>
        private void Equip(Reward reward)
        {
            if (rewarded)
            {
                return;
            }
            // FinishChestGet collects the reward and sets rewarded before the item is enabled, so
            // any later FinishChestGet call returns early.
            FinishChestGet();
            reward.SetEnabled(true);

            Lightbox.Lightbox.Instance.ClearSolo();
        }
    }
}
