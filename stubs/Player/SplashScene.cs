// Stand-in for the splash scene file (Unity player): creates the splash scene's root objects in code, as
// the scene holds them, with the game server stand-in's URL in their serialized fields. The roots that
// outlive the splash scene carry the game's DontDestroyOnLoad script, as the scene gives them.
// ServerParts adds to the game scene the objects that talk to the game server: the news and sale
// bubbles, the news menu, and the tournament bubble, join and leaderboard menus.
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Effects;
using Assets.Scripts.Lightbox;
using Assets.Scripts.Lightbox.Objects;
using Assets.Scripts.Shop;
using Assets.Scripts.Tournaments;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Bubbles;
using Assets.Scripts.UI.Store;
using Assets.Scripts.Utilities;
using NordeVex.News;
using NordeVex.Promotions;
using NordeVex.SocialUtils;
using NordeVex.Versions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static Player.GameScene;

namespace Player
{
    public static class SplashScene
    {
        /// <summary>The game server's URL ("http://127.0.0.1:port/"), or null when it is not running.</summary>
        public static string ServerUrl;

        public static void Build()
        {
            GameScene.LogOverlay();
            var canvas = new GameObject("SplashCanvas");
            canvas.AddComponent<Canvas>();

            // The blocker shown when the installed version is outdated stays over the game scene.
            var update = Persistent<ForceUpdate>("ForceUpdate");
            var blocker = Child(update.gameObject, "OutdatedVersion");
            blocker.SetActive(false);
            Label(blocker, "Message", "This version is outdated. Please update the game to play.");
            Set(update, "blockerScreen", blocker);
            Set(update, "timeout", 5f);

            var loader = Persistent<RemoteDataLoader>("RemoteDataLoader");
            Set(loader, "URL", Server("data"));
            var splash = new GameObject("SplashSceneManager").AddComponent<SplashSceneManager>();
            Set(splash, "m_display_text", Label(canvas, "Status", ""));
            splash.m_version_check = update;
            splash.OutdatedVersion = blocker;
            splash.m_news = Persistent<News>("News");
            splash.m_promotions = Persistent<Promotions>("Promotions");
            splash.m_remoteData = loader;

            // Server time and the sign-in.
            var timer = new GameObject("ServerTimer").AddComponent<ServerTimer>();
            Set(timer, "url", ServerUrl ?? "");
            var social = new GameObject("SocialWrapper").AddComponent<SocialWrapper>();
            Set(social, "prestige_id", "leaderboard_prestige");
            Set(social, "level_id", "leaderboard_level");
        }

        /// <summary>Adds the game scene's objects that show what the game server sends.</summary>
        public static void ServerParts()
        {
            var lightbox = Object.FindObjectsOfType<Assets.Scripts.Lightbox.Lightbox>()[0];
            var canvas = lightbox.transform.parent.gameObject;
            var bubbles = Child(canvas, "Bubbles");
            var prefabs = new GameObject("ServerPrefabs");
            prefabs.SetActive(false);

            // News: a bubble that opens the news menu.
            var newsBubble = Bubble<Bubble>(bubbles, "NewsBubble", "news");
            var news = Menu<NewsMenu>(lightbox, "News");
            var content = news.transform.GetChild(0).gameObject;
            Set(news, "m_title", Label(content, "Title", ""));
            Set(news, "m_text", Child(content, "Text").AddComponent<HyperText>());
            var dismiss = Child(content, "Dismiss").AddComponent<Button>();
            Set(news, "m_button_text", Label(dismiss.gameObject, "Label", ""));
            Set(news, "m_dismiss_button", dismiss);
            Set(news, "m_bubble", newsBubble);
            OnClick(newsBubble.Button, () => lightbox.showNext(news));
            OnClick(dismiss, news.Dismiss, news.Close);

            // Sales: the bubble counts down the shortest sale.
            var sale = Bubble<PromoBubble>(bubbles, "SaleBubble", "sale");
            Set(sale, "m_text", Label(sale.gameObject, "Timer", ""));
            // Its bubble opens the store at the gem packs, which show the sale.
            var store = Object.FindObjectsOfType<TabbedShop>()[0];
            var gems = Object.FindObjectsOfType<StoreTab>().First(t => t.name == "GemsTab");
            OnClick(sale.Button, () => store.openTabIfClosed(gems));

            // Tournaments: the bubble opens the join menu, or the leaderboard once joined.
            var tournamentBubble = Bubble<TournamentsBubble>(bubbles, "TournamentBubble", "tournament");
            tournamentBubble.gameObject.SetActive(false);
            OnClick(tournamentBubble.GetComponent<Bubble>().Button, tournamentBubble.ShowLightbox);

            var join = Menu<LightboxObject>(lightbox, "TournamentJoin");
            var switcher = join.transform.GetChild(0).gameObject.AddComponent<LightboxSwitcher>();
            Set(switcher, "prerequisiteLightbox", Label(switcher.gameObject, "Prerequisite", "Prestige once to enter tournaments.").gameObject);
            var entry = Child(switcher.gameObject, "Entry");
            Set(switcher, "joinLightbox", entry);
            var name = Child(entry, "Name").AddComponent<InputField>();
            name.gameObject.AddComponent<PlayerNameSetter>();
            var rewards = Child(entry, "Rewards").AddComponent<RewardsUi>();
            var tiles = new RewardTile[3];
            for (var i = 0; i < tiles.Length; i++)
            {
                tiles[i] = Child(rewards.gameObject, "Reward" + (i + 1)).AddComponent<RewardTile>();
                Set(tiles[i], "level", Label(tiles[i].gameObject, "Rank", ""));
                Set(tiles[i], "shards", Label(tiles[i].gameObject, "Shards", ""));
            }
            Set(rewards, "tiles", tiles);
            var joinButton = Child(entry, "Join").AddComponent<Button>();

            var tournaments = new GameObject("Tournaments").AddComponent<Tournaments>();
            Set(tournaments, "url", Server("tournament"));
            Set(tournaments, "usernameField", name);
            Set(tournaments, "tournamentBubble", tournamentBubble.gameObject);
            foreach (var key in new[] { "currentEventKey", "lastEventKey", "rewardsKey", "endTimeKey", "claimedRewardsKey", "userKey", "tournamentKey", "canSendKey" })
                Set(tournaments, key, "tournament-" + key.Replace("Key", ""));
            Set(tournaments, "eventStartNotification", Notice("Tournament", "A tournament has started! Join it at your next prestige."));
            Set(tournaments, "eventEndNotification", Notice("Tournament", "The tournament is over. Collect your reward!"));
            OnClick(joinButton, tournaments.JoinTournament, join.Close);

            var board = Menu<LightboxObject>(lightbox, "TournamentLeaderboard");
            var leaderboard = board.transform.GetChild(0).gameObject.AddComponent<Leaderboard>();
            Set(leaderboard, "leaderboardUrl", Server("tournament"));
            Set(leaderboard, "timer", Label(leaderboard.gameObject, "Timer", ""));
            Set(leaderboard, "leaderboardSlotPrefab", Slot(prefabs, "Slot").gameObject);
            Set(leaderboard, "leaderboardSlotParent", Child(leaderboard.gameObject, "Slots").transform);
            Set(leaderboard, "dotSerparator", Label(leaderboard.gameObject, "Dots", "...").transform);
            Set(leaderboard, "bottomSlot", Slot(leaderboard.gameObject, "Me"));
            var leave = Child(leaderboard.gameObject, "Leave").AddComponent<Button>();
            Set(leaderboard, "leaveButton", leave.gameObject);
            Set(leaderboard, "leaveButtonText", Label(leave.gameObject, "Label", ""));
            Set(leaderboard, "noRewardText", "Leave");
            Set(leaderboard, "rewardText", "Collect reward");
            // The reward's shards drop as a few coins.
            Set(Object.FindObjectsOfType<AlternateDropper>()[0], "defaultDropAmount", 5);
            OnClick(leave, leaderboard.ClaimReward, board.Close);

            Set(tournamentBubble, "lightbox", lightbox);
            Set(tournamentBubble, "joinLightbox", join);
            Set(tournamentBubble, "leaderboardLightbox", board);

            // When the app leaves, the push notification manager has the tournament reminders scheduled.
            new GameObject("PushNotifications").AddComponent<Assets.Scripts.Push.PushNotifications>();
            var notifications = new GameObject("TournamentNotifications").AddComponent<TournamentNotifications>();
            Set(notifications, "nextEventId", 20);
            Set(notifications, "nextEventTitle", "Tournament");
            Set(notifications, "nextEventMessage", "A new tournament starts now!");
            Set(notifications, "endId", 21);
            Set(notifications, "endTitle", "Tournament");
            Set(notifications, "endMessage", "Your tournament is over. Collect your reward!");
        }

        static string Server(string path)
        {
            return ServerUrl == null ? "" : ServerUrl + path;
        }

        static T Persistent<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            go.AddComponent<Assets.Scripts.Utilities.DontDestroyOnLoad>();
            return go.AddComponent<T>();
        }

        static T Bubble<T>(GameObject parent, string name, string tracked) where T : Component
        {
            var go = Child(parent, name);
            var tracker = go.AddComponent<BubbleTracker>();
            Set(tracker, "m_bubble_name", tracked);
            var bubble = go.AddComponent<T>();
            var plain = go.GetComponent<Bubble>() ?? go.AddComponent<Bubble>();
            Set(plain, "m_bubble_tracker", tracker);
            Set(plain, "m_button", go.AddComponent<Button>());
            return bubble;
        }

        // A menu shown in the lightbox: its content (child 0) hidden until it opens; its animator
        // calls back when the open and close animations end.
        static T Menu<T>(Assets.Scripts.Lightbox.Lightbox lightbox, string name) where T : Component
        {
            var menu = Child(lightbox.gameObject, name);
            Child(menu, "Content").SetActive(false);
            menu.AddComponent<CanvasGroup>();
            var animator = menu.AddComponent<Animator>();
            animator.AddEvent("Open", "lightboxShown", 0.25f);
            animator.AddEvent("Close", "closedLightbox", 0.25f);
            return menu.AddComponent<T>();
        }

        static LeaderboardSlot Slot(GameObject parent, string name)
        {
            var slot = Child(parent, name).AddComponent<LeaderboardSlot>();
            foreach (var field in new[] { "rank", "playerName", "level" })
                Set(slot, field, Label(slot.gameObject, char.ToUpperInvariant(field[0]) + field.Substring(1), ""));
            return slot;
        }

        static Assets.Scripts.Notifications.Notification Notice(string title, string message)
        {
            return new Assets.Scripts.Notifications.Notification { title = title, message = message };
        }

        static void OnClick(Button button, params UnityAction[] actions)
        {
            foreach (var action in actions)
                button.onClick.AddListener(action);
        }

        static Text Label(GameObject parent, string name, string text)
        {
            var label = Child(parent, name).AddComponent<Text>();
            label.text = text;
            return label;
        }
    }
}
