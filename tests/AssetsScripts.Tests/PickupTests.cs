using System.Reflection;
using Assets.Scripts.Movement;
using Assets.Scripts.Pickups;
using Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AssetsScripts.Tests
{
    /// <summary>
    /// The pickup carrier, its chest and the status that shows the reward, built as the game scene
    /// builds them, with the game data's skeletons.
    /// </summary>
    [Collection("unity")]
    public class PickupTests : UnityTest
    {
        public PickupTests()
        {
            PlayerLoop.DataFolder = null;
        }

        [Fact]
        public void TheStatusShowsARewardAfterAPrestigeSwitchedItOff()
        {
            PickupStatus status = null;
            PlayerLoop.Deferred(() => status = new GameObject("PickupStatus").AddComponent<PickupStatus>());
            PlayerLoop.RunFrame();
            status.gameObject.SetActive(false);

            status.DisplayReward(Resources.Load<PickupDefinition>("Pickups/Gems"));
            PlayerLoop.RunFrame();
            Assert.True(status.gameObject.activeSelf);
            Assert.Equal("5 Gems", Get<Text>(status, "description").text);
        }

        [Fact]
        public void ACarrierGoneBeforeItsEntrySoundEndsKeepsTheExitSound()
        {
            PickupDropper dropper = null;
            AudioSource audio = null;
            var entry = Set(Resources.Load<AudioClip>("Sounds/PickupEntryClip"), "m_Length", 2f);
            var exit = Resources.Load<AudioClip>("Sounds/PickupExitClip");
            PlayerLoop.Deferred(() =>
            {
                var carrier = new GameObject("PickupCarrier");
                dropper = carrier.AddComponent<PickupDropper>();
                var character = carrier.AddComponent<SkeletonAnimation>();
                character.skeletonDataAsset = Resources.Load<SkeletonDataAsset>("Spine/PickupCarrier");
                audio = carrier.AddComponent<AudioSource>();
                Set(dropper, "characterDisplay", character);
                Set(dropper, "fullAnimation", "full");
                Set(dropper, "rewardTime", 0.5f);
                Set(dropper, "m_AudioSource", audio);
                Set(dropper, "m_EntryClip", entry);
                Set(dropper, "m_ExitClip", exit);
            });
            dropper.Deploy(new RewardTier { skin = "default", rewards = new PickupDefinition[0], weight = 1f });

            PlayerLoop.Run(3f);
            Assert.Same(exit, audio.clip);
            Assert.False(audio.loop);
        }

        [Fact]
        public void AChestTappedWhileFallingOpensOnceThoughItLandsAfter()
        {
            Chest chest = null;
            PlayerLoop.Deferred(() =>
            {
                var chestObject = new GameObject("PickupChest");
                chestObject.AddComponent<Rigidbody2D>();
                chestObject.AddComponent<SpriteButton>();
                var skeleton = chestObject.AddComponent<SkeletonAnimation>();
                skeleton.skeletonDataAsset = Resources.Load<SkeletonDataAsset>("Spine/PickupChest");
                chest = chestObject.AddComponent<Chest>();
                Set(chest, "skeleton", skeleton);
                Set(chest, "openDelay", 0.2f);
                foreach (var animation in new[] { "open", "openIdle", "falling", "closedIdle" })
                    Set(chest, animation, animation);
            });
            int opened = 0;
            chest.Deploy(Vector2.zero, position => opened++);

            chest.GetComponent<SpriteButton>().OnMouseUpAsButton();
            typeof(Chest).GetMethod("OnCollisionEnter2D", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(chest, new object[] { new Collision2D() });
            PlayerLoop.Run(2f);
            Assert.Equal(1, opened);
        }
    }
}
