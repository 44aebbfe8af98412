// Stand-in for the game scene file (Unity player), built in code: the shop's objects of the game
// scene: the confirmation dialog, the toasts, the player shop's item bonus list, the player card that
// is shared (with its share sheet) and the rate button.
using Assets.Scripts;
using Assets.Scripts.Meta;
using Assets.Scripts.UI;
using Assets.Scripts.UI.PlayerShop;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class GameScene
    {
        static void ShopObjects(GameObject canvas, GameObject hud, GameObject prefabs, PlayerShop playerShop)
        {
            // The one confirmation dialog: its panel (hidden until asked) holds the title, the
            // message and the confirm and cancel buttons.
            var dialog = Child(canvas, "ConfirmationDialog");
            var panel = Child(dialog, "Panel");
            var confirmation = dialog.AddComponent<ConfirmationDialog>();
            Set(confirmation, "m_root", panel.transform);
            Set(confirmation, "m_title", Child(panel, "Title").AddComponent<Text>());
            Set(confirmation, "m_message", Child(panel, "Message").AddComponent<Text>());
            Set(confirmation, "m_confirmButton", Child(panel, "Confirm").AddComponent<Button>());
            Set(confirmation, "m_cancelButtons", new[] { Child(panel, "Cancel").AddComponent<Button>() });

            // Toasts: short messages that rise over the screen and fade out.
            var toast = Template<ToastText>(prefabs, "Toast");
            ((RectTransform)toast.transform).sizeDelta = new Vector2(600f, 60f);
            var toastText = toast.GetComponent<ToastText>();
            Set(toastText, "m_text", toast.AddComponent<Text>());
            Set(toastText, "m_timer", toast.AddComponent<Timer>());
            Set(toastText, "m_ratio_move", toast.AddComponent<RatioMove>());
            Set(toastText, "m_fade_curve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 0f)));
            var toasts = Pool(Toast.POOL_NAME, toast);
            toasts.transform.SetParent(canvas.transform, false);
            ((RectTransform)toasts.transform).sizeDelta = new Vector2(600f, 300f);

            // The player shop lists the bonuses of the equipped items, one line each.
            var content = playerShop.transform.GetChild(0).gameObject;
            var bonuses = Child(content, "Bonuses");
            var bonusList = bonuses.AddComponent<ModifierDisplayList>();
            Set(bonusList, "m_slots", new[] { Child(bonuses, "Bonus1").AddComponent<Text>(), Child(bonuses, "Bonus2").AddComponent<Text>(), Child(bonuses, "Bonus3").AddComponent<Text>() });
            Set(playerShop, "m_modifierDisplay", bonusList);

            // The player card, opened from the player shop: the player in the equipped look, the
            // level, the prestige count on its badge and the item bonuses; shared as a picture
            // through the share sheet.
            var share = Child(canvas, "PlayerShare");
            var card = Child(share, "Card");
            card.SetActive(false);
            var playerCard = share.AddComponent<PlayerShare>();
            var sheet = share.AddComponent<ShareSheetManager>();
            // The player stands beside the card, drawn into the picture that is shared.
            var skeleton = Child(share, "Player").AddComponent<SkeletonAnimation>();
            skeleton.skeletonDataAsset = Resources.Load<SkeletonDataAsset>("Spine/Player");
            Set(playerCard, "m_enableOnOpen", new[] { card });
            Set(playerCard, "m_renderSource", new RenderTexture(512, 512, 24));
            Set(playerCard, "m_skeleton", skeleton);
            Set(playerCard, "m_playerShop", playerShop);
            Set(playerCard, "m_shareSheet", sheet);
            Set(playerCard, "m_prestige", Child(Child(card, "PrestigeBadge"), "Prestige").AddComponent<Text>());
            Set(playerCard, "m_level", Child(card, "Level").AddComponent<Text>());
            Set(playerCard, "m_stats", Child(card, "Stats").AddComponent<Text>());
            Child(content, "ShareButton").AddComponent<Button>().onClick.AddListener(playerCard.open);
            Child(card, "Share").AddComponent<Button>().onClick.AddListener(playerCard.share);
            Child(card, "Close").AddComponent<Button>().onClick.AddListener(playerCard.close);

            // Rating the game pays gems and opens the game's page in the store of the platform.
            var rateButton = Child(hud, "RateGame").AddComponent<Button>();
            var rate = rateButton.gameObject.AddComponent<RateGame>();
            Set(rate, "reward", 10);
            Set(rate, "stores", new[] { new StoreEntry { platform = RuntimePlatform.LinuxPlayer, storeURL = "appstream://", bundleID = Application.bundleIdentifier } });
            rateButton.onClick.AddListener(rate.Show);
        }
    }
}
