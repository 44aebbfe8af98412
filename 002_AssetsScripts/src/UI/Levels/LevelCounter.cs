/*
 * Keeps an infinite scroller of level slots aligned on the current level and sets up each slot the
 * scroller creates. setLevelManager must be called first, because SetLevel does nothing until a
 * manager is set.
 */
namespace Assets.Scripts.UI.Levels {
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Events;

	using Assets.Scripts.UI.Scroller;
	using Assets.Scripts.Sets;

	using Dorlezo.Managers;

	[RequireComponent(typeof(InfiniteScroller))]
	public class LevelCounter : MonoBehaviour {
		[SerializeField]
		private LevelSetSelector levelSets;

		private InfiniteScroller scroller;
		private int maxLevel;
		private LevelManager levels;

		private int currentLevel = -1;

		private void Awake() {
			scroller = GetComponent<InfiniteScroller>();
			scroller.onNewScrollable += OnNewLevelSlot;
		}

		public void setLevelManager(LevelManager manager)
		{
			levels = manager;
			SetLevel(manager.CurrentLevel.LevelNumber);
		}

		public void SetLevel(int level) {
			if (this.levels == null) {
				return;
			}
			if (this.levels != null) {
				this.maxLevel = this.levels.MaxLevel.LevelNumber;
			}

            var index = level - 1;
			// currentLevel of -1 means no level has been shown yet. The first call jumps straight
			// to the index, and later calls slide to it. For example, level 5 maps to index 4.
			if (currentLevel == -1) {
				scroller.ResetToIndex(index);
			} else {
				scroller.SlideToIndex(index);
			}
			currentLevel = level;
		}

		public void Reset() {

			scroller.Reset();
		}

		private void OnNewLevelSlot(Scrollable scrollable) {
			LevelSlot slot = scrollable.GetComponent<LevelSlot>();
			// Slots are numbered from 1, so scroller index 0 is level 1.
			slot.Level = scrollable.Index + 1;
			slot.Button.onClick.AddListener(() => OnSlotClick(slot));
			// Slots start locked until the first progress callback decides.
			slot.Button.interactable = false;

			var set = levelSets.GetSet(slot.Level);

			Sprite[] sprites = set.Icons.LoadAll();
			// Icons repeat cyclically. With 3 sprites, index 7 gets sprite 1.
			slot.Background = sprites[scrollable.Index % sprites.Length];

			scrollable.onProgressChange += (p) => OnProgressChange(slot, p);
		}

		private void OnSlotClick(LevelSlot slot) {
		}

		private void OnProgressChange(LevelSlot slot, float progress) {
			// A slot unlocks unless its progress is more than 0.05 below the slot progress of the
			// highest reached level (a higher level's slot has a lower progress).
			var current = scroller.CalculateSlotProgress(maxLevel - 1, scroller.Progress);
			var target = current - 0.05f;
			slot.Button.interactable = progress > target;
		}

	}
}
