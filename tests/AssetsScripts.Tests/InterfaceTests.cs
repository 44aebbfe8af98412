using System.Linq;
using System.Reflection;
using Assets.Scripts.Tutorials;
using Assets.Scripts.UI;
using Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Time = Dorlezo.Timing.Time;

namespace AssetsScripts.Tests
{
    /// <summary>
    /// The scripts of the interface: the tutorial pointer, dialogs, banners, card lists and bubbles.
    /// </summary>
    [Collection("unity")]
    public class InterfaceTests : UnityTest
    {
        private static Text Label(string name)
        {
            return new GameObject(name).AddComponent<Text>();
        }

        private static void NoException()
        {
            Assert.DoesNotContain(PlayerLoop.TakeLog(), line => line.StartsWith("Exception"));
        }

        [Fact]
        public void ATutorialCompletedWhileThePointerSwitchesLeavesItClosed()
        {
            TextPointer pointer = null;
            var description = Label("Description");
            PlayerLoop.Deferred(() =>
            {
                var go = new GameObject("TutorialPointer");
                go.AddComponent<Animator>();
                pointer = go.AddComponent<TextPointer>();
                Set(pointer, "switchDelay", 0.25f);
                Set(pointer, "close", "Close");
                Set(pointer, "open", "Open");
                Set(pointer, "onOpen", new UnityEvent());
                Set(pointer, "description", description);
            });
            pointer.Tutorial = Asset<TutorialDefinition>("Tap", "description", "Tap the enemy.");
            pointer.Point((RectTransform)new GameObject("Enemy").transform);
            pointer.Point((RectTransform)new GameObject("Store").transform);
            pointer.Close();
            PlayerLoop.Run(1);
            NoException();
        }

        [Fact]
        public void ACardInsideTheContainerShowsOnceTheOccluderIsActivated()
        {
            CardOccluder occluder = null;
            var front = new GameObject("Front");
            PlayerLoop.Deferred(() =>
            {
                var go = new GameObject("Cards");
                occluder = go.AddComponent<CardOccluder>();
                var container = new GameObject("Container").transform;
                container.position = new Vector3(500, 0, 0);
                Set(occluder, "container", container);
                var card = new GameObject("Card");
                card.transform.SetParent(go.transform, false);
                front.transform.SetParent(card.transform, false);
                front.transform.position = new Vector3(500, 0, 0);
                ((RectTransform)front.transform).sizeDelta = new Vector2(10, 10);
                front.SetActive(false);
                var occludable = card.AddComponent<Occludable>();
                Set(occludable, "target", front);
                Set(occludable, "rect", front.transform);
            });
            occluder.Activate();
            Assert.True(front.activeSelf);
        }

        [Fact]
        public void AConfirmedDialogCanOpenTheNextOne()
        {
            var root = new GameObject("Panel");
            var title = Label("Title");
            var confirm = new GameObject("Confirm").AddComponent<Button>();
            PlayerLoop.Deferred(() =>
            {
                var dialog = new GameObject("ConfirmationDialog").AddComponent<ConfirmationDialog>();
                Set(dialog, "m_root", root.transform);
                Set(dialog, "m_title", title);
                Set(dialog, "m_message", Label("Message"));
                Set(dialog, "m_confirmButton", confirm);
                Set(dialog, "m_cancelButtons", new Button[0]);
            });
            ConfirmationDialog.ShowDialog("Reroll", "Reroll the tree?", () => ConfirmationDialog.ShowDialog("Shuffle", "Shuffle the node?", () => { }, () => { }), () => { });
            confirm.onClick.Invoke();
            Assert.True(root.activeSelf);
            Assert.Equal("Shuffle", title.text);
        }

        [Fact]
        public void ABannerShownAgainWhileClosingStaysShown()
        {
            SetIntro intro = null;
            var banner = new GameObject("Banner");
            PlayerLoop.Deferred(() =>
            {
                intro = new GameObject("SetIntro").AddComponent<SetIntro>();
                banner.transform.SetParent(intro.transform, false);
                Set(intro, "m_animator", banner.AddComponent<Animator>());
                Set(intro, "m_title_text", Label("IntroTitle"));
                Set(intro, "m_intro_text", Label("IntroText"));
                Set(intro, "colouredBackgrounds", new Image[0]);
                Set(intro, "colouredTexts", new Text[0]);
                Set(intro, "closeDelay", 1f);
                Set(intro, "disableDelay", 1f);
                Set(intro, "onClose", new UnityEvent());
            });
            intro.showIntro("Challenge Started");
            intro.closeInto();
            PlayerLoop.Run(0.5f);
            intro.showIntro("Challenge Completed");
            PlayerLoop.Run(3);
            Assert.True(banner.activeSelf);
        }

        // A bubble shown on a new day reports it once that day, however often it shows.
        [Fact]
        public void ABubbleShownOnANewDayIsReportedOnce()
        {
            PlayerPrefs.SetString("sale:last_check", Time.ServerNow.AddDays(-1).ToString());
            PlayerPrefs.SetInt("sale:Shown", 1);
            var tracker = Set(new GameObject("SaleBubble").AddComponent<BubbleTracker>(), "m_bubble_name", "sale");
            Dorlezo.Util.Analytics.RegisterAnalyticsProvider<Assets.Scripts.GA_AnalyticsProvider>();
            try
            {
                tracker.Shown();
                tracker.Shown();
            }
            finally
            {
                // Back to the analytics that record nothing.
                typeof(Dorlezo.Util.Analytics).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
            Assert.Single(PlayerLoop.TakeLog(), line => line == "Analytics event: bubble {bubble=sale, action=Shown}");
        }
    }
}
