// Stand-in for more of the game scene file (Unity player), built in code: the statistics menu, the
// in-game notification display and the push reminders of the idle gold and of the heroes' revival,
// the dungeon's bubble, menu texts and the set intro banner, and the on-screen errors of a
// development build.
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Developer;
using Assets.Scripts.Heros;
using Assets.Scripts.Lightbox;
using Assets.Scripts.Lightbox.Objects;
using Assets.Scripts.Notifications;
using Assets.Scripts.Sets;
using Assets.Scripts.Statistics;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Bubbles;
using Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Lightbox = Assets.Scripts.Lightbox.Lightbox;

namespace Player
{
    public static partial class GameScene
    {
        // The registry entries that items, cards and abilities change: the bonuses the statistics
        // menu shows.
        static readonly string[] Bonuses =
        {
            "player.damage.multiplier", "player.damage.all", "heros.damage-multiplier", "heros.attack-speed",
            "player.rage.damage-multiplier", "player.abilities.cooldown-multiplier"
        };

        static void StatsParts(GameObject canvas, GameObject hud, GameObject lightbox, LevelSetSelector selector, DungeonMenu dungeon, NotificationManager notifications)
        {
            // The statistics menu (Lightbox showNext Statistics): a slot per statistic, then a row
            // per bonus (how far its registry entry stands from its base value).
            var statistics = Menu<LightboxObject>(lightbox, "Statistics");
            var content = statistics.transform.GetChild(0).gameObject;
            var close = Child(content, "CloseStatistics").AddComponent<Button>();
            close.onClick.AddListener(statistics.Close);
            Set(statistics, "closeButton", close);
            foreach (Dorlezo.Statistics.Statistic statistic in System.Enum.GetValues(typeof(Dorlezo.Statistics.Statistic)))
            {
                var slot = Child(content, statistic.ToString()).AddComponent<StatisticSlot>();
                Set(slot, "statistic", statistic);
                if (statistic == Dorlezo.Statistics.Statistic.ChestsOpened)
                    Set(slot, "nameOverride", "Chests Opened");
                Set(slot, "label", Child(slot, "Caption").AddComponent<Text>());
                Set(slot, "value", Child(slot, "Count").AddComponent<Text>());
            }
            var bonuses = Child(content, "Bonuses");
            // The entries of the registry data asset itself (not a Resources file: the asset of its type).
            var registry = Resources.Load<Assets.Scripts.Balance.RegistryData>("RegistryData");
            foreach (var entry in Bonuses.Select(name => registry.entries.First(e => e.name == name)))
            {
                var row = Child(bonuses, entry.name).AddComponent<ModifierSlot>();
                Set(row, "entry", entry);
                Set(row, "labelText", Child(row, "Caption").AddComponent<Text>());
                Set(row, "valueText", Child(row, "Bonus").AddComponent<Text>());
            }

            // A notification pops up for three seconds, after its show animation.
            Set(notifications, "duration", 3f);
            var display = notifications.GetComponent<NotificationDisplay>();
            Set(display, "show", "Show");
            Set(display, "hide", "Hide");
            Set(display, "showTime", 0.5f);
            Set(display, "hideTime", 0.5f);
            Set(display, "icon", Child(notifications, "PopupIcon").AddComponent<Image>());
            Set(display, "title", Child(notifications, "PopupTitle").AddComponent<Text>());
            Set(display, "message", Child(notifications, "PopupMessage").AddComponent<Text>());

            // Push reminders, scheduled when the app leaves (notification ids 10 and 11).
            var idleGold = hud.GetComponentInChildren<Assets.Scripts.UI.IdleGold>(true);
            Set(idleGold, "notificationID", 10);
            Set(idleGold, "title", "Idle gold");
            Set(idleGold, "message", "Your heroes have earned {0} gold. Come back to collect it!");
            var revive = new GameObject("HeroReviveNotification").AddComponent<HeroReviveNotification>();
            Set(revive, "notificationID", 11);
            Set(revive, "title", "Hero revived");
            Set(revive, "message", "{0} is ready to fight again!");

            // The set intro banner, shared by the level sets and the dungeon: hidden until an intro
            // shows.
            var intro = Child(canvas, "SetIntro").AddComponent<SetIntro>();
            var banner = Child(intro, "Banner");
            banner.SetActive(false);
            var title = Child(banner, "IntroTitle").AddComponent<Text>();
            var message = Child(banner, "IntroText").AddComponent<Text>();
            Set(intro, "m_title_text", title);
            Set(intro, "m_intro_text", message);
            Set(intro, "m_animator", banner.AddComponent<Animator>());
            Set(intro, "colouredBackgrounds", new[] { banner.AddComponent<Image>() });
            Set(intro, "colouredTexts", new[] { title, message });
            Set(intro, "closeDelay", 1f);
            Set(intro, "disableDelay", 0.5f);
            Set(selector, "m_set_into", intro);

            // The dungeon: its bubble opens the menu, whose button enters today's dungeon.
            var dungeonBubble = Child(hud, "DungeonBubble");
            var tracker = dungeonBubble.AddComponent<BubbleTracker>();
            Set(tracker, "m_bubble_name", "dungeon");
            var bubble = dungeonBubble.AddComponent<Bubble>();
            var button = dungeonBubble.AddComponent<Button>();
            Set(bubble, "m_bubble_tracker", tracker);
            Set(bubble, "m_button", button);
            button.onClick.AddListener(tracker.Clicked);
            button.onClick.AddListener(() => lightbox.GetComponent<Lightbox>().showNext(dungeon));
            var menu = dungeon.transform.GetChild(0).gameObject;
            Set(dungeon, "m_bubble", bubble);
            Set(dungeon, "setIntro", intro);
            Set(dungeon, "m_icon", Child(menu, "DungeonIcon").AddComponent<Image>());
            Set(dungeon, "m_description", Child(menu, "DungeonDescription").AddComponent<Text>());
            Set(dungeon, "m_timer", Child(menu, "DungeonTimer").AddComponent<Text>());
            Set(dungeon, "loadDelay", 1f);
            var enter = Child(menu, "EnterDungeon").AddComponent<Button>();
            enter.onClick.AddListener(dungeon.enterDungeon);
            enter.onClick.AddListener(dungeon.Close);

            // A development build shows the errors on screen, with the developer panel.
            var developer = canvas.GetComponentInChildren<LevelChange>(true).gameObject;
            var errors = Child(developer, "ErrorDisplay").AddComponent<ErrorDisplay>();
            var panel = Child(errors, "Errors");
            panel.SetActive(false);
            panel.AddComponent<ScrollRect>();
            Set(errors, "display", panel);
            Set(errors, "scroll", panel.AddComponent<ScrollLock>());
            Set(errors, "textBox", Child(panel, "ErrorLog").AddComponent<Text>());
            Set(errors, "maxMessages", 10);
        }
    }
}
