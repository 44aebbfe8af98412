/*
 * Lightbox for daily dungeons. setManager wires in the dungeon and level managers and subscribes
 * to dungeon-left, first time connection and day rollover. When time first connects, the inspector
 * dungeon list goes to the manager. dungeonAvailable fills the icon, reward slots and description
 * and shows a bubble. Entering or leaving shows intro text, waits loadDelay, then swaps the two
 * object groups. While open, a coroutine refreshes the countdown once per second.
 */
using Assets.Scripts.Dungeons;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Bubbles;
using Dorlezo.Levels;
using Dorlezo.Levels.Dungeons;
using Dorlezo.Managers;
using Dorlezo.Rewards;
using Assets.Scripts.Utilities;
using Dorlezo.Timing;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dorlezo.Management;

namespace Assets.Scripts.Lightbox.Objects
{
    public sealed class DungeonMenu : LightboxObject
    {
        [SerializeField]
		private SetIntro setIntro;

        [SerializeField]
        private Text m_timer;

        [SerializeField]
        private Text m_description;

        [SerializeField]
        private GameObject m_reward_prefab;

        [SerializeField]
        private Image m_icon;

        [SerializeField]
        private Bubble m_bubble;

        /// <summary>
        /// Handed to the manager once time first connects.
        /// </summary>
        [SerializeField]
        private DungeonDefinition[] m_dungeons;

        private DungeonManager m_manager;

        private LevelManager m_level;

        private DungeonDefinition m_available;

        [SerializeField]
        private RewardSlot[] m_reward_slots;

        [SerializeField]
        private GameObject[] m_disable_on_enter;

        [SerializeField]
        private GameObject[] m_enable_on_enter;

        [SerializeField]
        private float loadDelay;

        protected override void Awake()
        {
            base.Awake();
            m_bubble.Hide();
        }

        /// <summary>
        /// Must run before anything that uses m_manager or m_level. The static event subscriptions
        /// are not removed here.
        /// </summary>
        public void setManager(DungeonManager manager){
			m_manager = manager;
			DungeonManager.m_left_dungeon.Event += dungeonLeft;

			m_level = ManagerPack.GetManager<LevelManager>();

            Debug.Log("subscribing");

            Dorlezo.Timing.Time.OnFirstConnected += TimeLoaded;
            Dorlezo.Timing.Time.DayRollover.Event += onDayChange;
        }

        void TimeLoaded()
        {
            Debug.Log("Setting dungeons");
            m_manager.setData(m_dungeons);
        }

        void showBubble()
        {
            m_bubble.Show();
        }

        /// <summary>
        /// The bubble's tracker is cleared before it is shown again, and only while a dungeon
        /// exists and is available.
        /// </summary>
        public void onDayChange(DayOfWeek day)
        {
            if (m_manager.HasDungeon && m_manager.DungeonAvailable)
            {
                m_bubble.Tracker.Clear();
                showBubble();
            }
        }

        public void dungeonAvailable(IDungeonData available){
            m_available = (DungeonDefinition) available;
            m_icon.sprite = m_available.Sprite;
            // Slots are indexed by the dungeon's reward count, so three rewards need at least
            // three slots.
            for(int i = 0; i < m_available.Rewards.Length; ++i){
                m_reward_slots[i].setReward(m_available.Rewards[i]);
            }
            showBubble();
            m_description.text = m_available.Description;
        }

        public void dungeonCompleted(IDungeonData completed){
        }

        public void dungeonCompleted(){
            setIntro.showIntro("Challenge Completed", " <color=#EA8B29FF>Leaving Dungeon!</color>");
            // EndDungeon runs after loadDelay through PermaTime.
            PermaTime.SetTimer(loadDelay, EndDungeon);
        }

        void EndDungeon()
        {
            toggleObjects(false);
            m_bubble.Hide();
        }

        public void enterDungeon(){
            m_bubble.Hide();
            setIntro.showIntro("Challenge Started", " <color=#EA8B29FF>Entering Dungeon!</color>");
            // LoadDungeon runs after loadDelay; it enters the dungeon level first, then swaps the
            // object groups.
            PermaTime.SetTimer(loadDelay, LoadDungeon); 
        }

        void LoadDungeon()
        {
            m_level.enterDungeon();
            toggleObjects(true);
        }

        public void dungeonLeft(){
            if(m_manager.HasDungeon && m_manager.DungeonAvailable){
                showBubble();
            }

            toggleObjects(false);
		}

        void toggleObjects(bool entering)
        {
            // Entering hides the first list and shows the second; leaving does the reverse.
            foreach (GameObject go in m_disable_on_enter)
                go.SetActive(!entering);

            foreach (GameObject go in m_enable_on_enter)
                go.SetActive(entering);
        }

        IEnumerator updateInterface(){
			// Stops once the menu is disabled or either reference is null; closing also stops all
			// coroutines.
			while(isActiveAndEnabled && m_manager != null && m_available != null){
				TimeSpan time = m_manager.TimeRemaining;
                // Only the Hours component is used, so days are dropped: 1 day 2 h 3 m 4 s shows
                // 02:03:04.
                m_timer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
				yield return new WaitForSeconds(1.0f);
			}
		}

        protected override void closing()
        {
            // Re-checks after twice loadDelay whether the bubble should return.
            PermaTime.SetTimer(loadDelay * 2, CheckClose);
            StopAllCoroutines();
        }

        void CheckClose()
        {
            // The bubble returns only outside a dungeon level and while a dungeon is still
            // available.
            if (m_level.CurrentLevel.LevelType != LevelType.Dungeon && m_manager.HasDungeon && m_manager.DungeonAvailable)
            {
                showBubble();
            }
        }

        protected override void opening(){
            m_bubble.Hide();
			StartCoroutine(updateInterface());
        }

	}
}
