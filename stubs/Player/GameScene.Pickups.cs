// Stand-in for the pickup and chest objects of the game scene file (Unity player), built in code: the
// pickup dealer with its carrier and chest prefabs, the pickup status, the ad confirmation dialog, the
// states of the chest unlock menu and the chest reminders.
using System.Linq;
using Assets.Scripts.Chests;
using Assets.Scripts.Movement;
using Assets.Scripts.Pickups;
using Assets.Scripts.UI;
using Assets.Scripts.UI.ColorTools;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Pool;
using Dorlezo.Chests;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class GameScene
    {
        // Every 60-120 s a carrier flies in at a spawn point and stays 60 s; a tap on it drops a chest,
        // and a tap on the chest pays one of the tier's pickups (Gold Rush after an ad), which the
        // status shows counting down.
        static PickupDealer Pickups(GameObject canvas, GameObject hud, GameObject prefabs)
        {
            var dealer = Child(canvas, "Pickups").AddComponent<PickupDealer>();
            var spawns = Child(dealer, "Spawns");
            Set(dealer, "spawns", new[] { new Vector3(-2, 3), new Vector3(2, 3) }.Select(position =>
            {
                var spawn = Child(spawns, "Spawn").transform;
                spawn.position = position;
                return spawn;
            }).ToArray());

            // The carrier: its skeleton holds the bone the chest drops from; it leaves when its time
            // is up or it has dropped the chest.
            var carrier = Template<PickupDropper>(prefabs, "PickupCarrier");
            var dropper = carrier.GetComponent<PickupDropper>();
            var character = carrier.AddComponent<SkeletonAnimation>();
            character.skeletonDataAsset = Resources.Load<SkeletonDataAsset>("Spine/PickupCarrier");
            Set(dropper, "characterDisplay", character);
            Set(dropper, "dropBone", "drop");
            Set(dropper, "fullAnimation", "full");
            Set(dropper, "emptyAnimation", "empty");
            Set(dropper, "rewardTime", 60f);
            Set(dropper, "m_sprite", Resources.Load<Sprite>("Art/PickupChest"));
            Set(dropper, "m_AudioSource", carrier.AddComponent<AudioSource>());
            foreach (var clip in new[] { "m_EntryClip", "m_HoverClip", "m_ExitClip" })
                Set(dropper, clip, Resources.Load<AudioClip>("Sounds/Pickup" + clip.Substring(2)));
            var onTap = new UnityEvent();
            UnityEventTools.AddPersistentListener(onTap, dropper.Drop);
            Set(carrier.AddComponent<SpriteButton>(), "onClick", onTap);
            var onFinished = new UnityEvent();
            UnityEventTools.AddPersistentListener(onFinished, carrier.AddComponent<PoolableGameObject>().Deactivate);
            Set(dropper, "onFinished", onFinished);

            // The chest falls, and opens when tapped.
            var chestObject = Template<Chest>(prefabs, "PickupChest");
            chestObject.AddComponent<Rigidbody2D>();
            chestObject.AddComponent<SpriteButton>();
            var chestSkeleton = chestObject.AddComponent<SkeletonAnimation>();
            chestSkeleton.skeletonDataAsset = Resources.Load<SkeletonDataAsset>("Spine/PickupChest");
            var chest = chestObject.GetComponent<Chest>();
            Set(chest, "skeleton", chestSkeleton);
            Set(chest, "openDelay", 1f);
            Set(chest, "restVelocity", 0.25f);
            foreach (var animation in new[] { "open", "openIdle", "falling", "closedIdle" })
                Set(chest, animation, animation);
            Set(dropper, "pickupPrefab", chestObject);

            Set(dealer, "dealerPrefabs", new[] { carrier });
            var tier = new RewardTier();
            Set(tier, "rewards", Resources.LoadAll<PickupDefinition>("Pickups"));
            Set(tier, "skin", "default");
            Set(tier, "weight", 1f);
            Set(dealer, "tiers", new[] { tier });
            Set(dealer, "minRewardPeriod", 60f);
            Set(dealer, "maxRewardPeriod", 120f);
            Set(dealer, "firstSinceOpenMultiplier", 1f);

            var status = Child(hud, "PickupStatus").AddComponent<PickupStatus>();
            Set(status, "description", Child(status, "Description").AddComponent<Text>());
            Set(status, "time", Child(status, "Time").AddComponent<Text>());
            Set(status, "displaySpeed", 2f);
            Set(status, "hideSpeed", 2f);
            Set(status, "descriptionColor", Color.white);
            Set(status, "timeColor", Color.white);

            AdDialog(canvas);
            return dealer;
        }

        // Asks before an ad pickup plays the ad; the reward is paid once the video was watched.
        static void AdDialog(GameObject canvas)
        {
            var dialog = Child(canvas, "AdConfirmation").AddComponent<AdConfirmationDialog>();
            var root = Child(dialog, "AdDialog");
            root.SetActive(false);
            Set(dialog, "m_root", root.transform);
            Set(dialog, "m_provider", Child(root, "Provider").AddComponent<Image>());
            Set(dialog, "m_rewardName", Child(root, "RewardName").AddComponent<Text>());
            Set(dialog, "m_rewardAmount", Child(root, "RewardAmount").AddComponent<Text>());
            var theme = root.AddComponent<ColorThemeApply>();
            Set(theme, "includeChildren", true);
            Set(dialog, "themeApplicator", theme);
            Set(dialog, "icon", Child(root, "Icon").AddComponent<Image>());
            Set(dialog, "m_confirmButton", Child(root, "Watch").AddComponent<Button>());
            Set(dialog, "m_cancelButtons", new[] { Child(root, "Cancel").AddComponent<Button>() });
            var loading = Child(dialog, "Loading");
            loading.SetActive(false);
            Set(dialog, "loadScreen", loading);
            Set(dialog, "loadTimeout", 10f);
        }

        // The chest unlock menu shows the buttons of the chest's state only: start or open with gems
        // before the unlock, open with gems while it unlocks or waits, open once unlocked. Leaving the
        // app schedules a reminder for the first slot's chest.
        static ChestUnlockDisplay ChestUnlockAndReminders(ChestUnlockDisplay unlock)
        {
            var content = unlock.transform.GetChild(0).gameObject;
            var states = new[] { SlotStatus.PendingStart, SlotStatus.Unlocking, SlotStatus.Enqueued, SlotStatus.PendingOpen }
                .ToDictionary(status => status, status => Child(content, status.ToString()));
            ChestButton(states[SlotStatus.PendingStart], "Start", unlock.StartCountdown);
            var costs = new[] { SlotStatus.PendingStart, SlotStatus.Unlocking, SlotStatus.Enqueued }.Select(status =>
                Child(ChestButton(states[status], "OpenNow", unlock.PurchasePremium), "Cost").AddComponent<Text>()).ToArray();
            ChestButton(states[SlotStatus.PendingOpen], "Open", unlock.OpenChest);
            Set(unlock, "states", states.Select(pair =>
            {
                pair.Value.SetActive(false);
                var state = new ChestStateDisplay();
                Set(state, "status", pair.Key);
                Set(state, "activeObject", pair.Value);
                return state;
            }).ToArray());
            Set(unlock, "unlockCosts", costs);

            var reminders = new GameObject("ChestPushNotifications").AddComponent<ChestPushNotifications>();
            Set(reminders, "unlockID", 30);
            Set(reminders, "unlockTitle", "Chest unlocked");
            Set(reminders, "unlockMessage", "Your {0} is unlocked. Open it!");
            Set(reminders, "forgotID", 31);
            Set(reminders, "forgotTitle", "Chest waiting");
            Set(reminders, "forgotMessage", "Your {0} is still waiting to be opened.");
            Set(reminders, "forgotDelay", 4 * 3600);
            return unlock;
        }

        static GameObject ChestButton(GameObject parent, string name, UnityAction action)
        {
            var button = Child(parent, name).AddComponent<Button>();
            button.onClick.AddListener(action);
            return button.gameObject;
        }
    }
}
