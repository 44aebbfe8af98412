/*
 * Shows the current level's progress: a stage fraction or a status word, a row of slot images for
 * past, current and future stages, boss buttons, and an arrow that glides to the current slot.
 * setStage is the entry point. It fills the texts and buttons according to level state, syncs the
 * animator's boss flag, then calls buildDisplay, which restyles every slot and retargets the
 * arrow. Update then moves the arrow each frame until it arrives. dungeon runs setStage and then
 * swaps the buttons to the exit button.
 */
using System;
using System.Collections;
using Dorlezo.Enemies;
using Dorlezo.Levels;
using Assets.Scripts.Utilities.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class StageCounter : MonoBehaviour
    {
        // Movement constants
        [SerializeField] float arrowSpeed;
        [SerializeField] float arrowSize;

        // Display constants
        [Header("Display"), SerializeField] GameObject slash;
        [SerializeField] protected Text status;
        [SerializeField] protected Text stageNumerator;
        [SerializeField] protected Text stageDenominator;
        [SerializeField] protected Transform m_slots_root;
        [SerializeField] protected BossButtons m_boss_buttons;
        [SerializeField] protected RectTransform arrow;

        // Stage Sprites
        [Header("Sprites"), SerializeField] protected Sprite[] pastStages;
        [SerializeField] protected Sprite[] currentStages;
        [SerializeField] protected Sprite[] futureStages;
        [SerializeField] protected Sprite activeBoss;
        [SerializeField] protected Sprite futureBoss;

        // Stage State
        [Header("State"), SerializeField] protected Animator animator;
        [SerializeField] protected string animatorBossState;


        Image[] stageSlots;
        RectTransform arrowTarget;
        float arrowOffset;
        ILevel currentLevel;

        public void Awake() {
            // Slots are taken in hierarchy order, and this includes an Image on the root itself if
            // there is one. Slot i stands for stage i+1.
            stageSlots = m_slots_root.GetComponentsInChildren<Image>();
        }

        IEnumerator Start() {
            // The arrow is sized one frame after Start, to the first slot's sizeDelta scaled by
            // arrowSize.
            yield return 0;
            arrow.sizeDelta = stageSlots[0].rectTransform.sizeDelta * arrowSize;
        }

        void OnEnable() {
            // Before any setStage there is no level to read, so the animator update is skipped.
            if(currentLevel != null) {
                UpdateStatus();
            }
        }

        void Update() {
            if (arrowTarget != null) { UpdateArrow(); }
        }

        void UpdateArrow() {
            // Calculate position and target
            Vector3 arrowPos = arrowTarget.anchoredPosition;
            // arrowOffset is computed in buildDisplay from the slot sprite's pivot.
            arrowPos.y += arrowOffset;
            var currentPos = (Vector3)arrow.anchoredPosition;

            // Check for arrival
            var diff = currentPos - arrowPos;
            // Arrival means the arrow is less than 1 unit away (squared distance below 1).
            // Clearing arrowTarget stops the per-frame updates.
            if(diff.sqrMagnitude < 1f) {
                arrowTarget = null;
                return;
            }

            // Advance position
            arrow.anchoredPosition = Vector2.Lerp(currentPos, arrowPos, arrowSpeed * Time.deltaTime);
        }

        public void setStage(ILevel level) {
            currentLevel = level;
            // The slash between the numerator and denominator is shown only in the Level state.
            slash.SetActive(level.State == LevelState.Level);

            switch (level.State) {
                case LevelState.Level:
                    status.text = string.Empty;
                    stageNumerator.text = level.CurrentStage.ToString();
                    stageDenominator.text = level.MaxStages.ToString();
                    m_boss_buttons.hide();
                    break;
                case LevelState.Boss:
                    status.text = "BOSS";
                    stageNumerator.text = string.Empty;
                    stageDenominator.text = string.Empty;
                    m_boss_buttons.showLeave();
                    break;
                case LevelState.Timer:
                    status.text = "GRIND";
                    stageNumerator.text = string.Empty;
                    stageDenominator.text = string.Empty;
                    m_boss_buttons.showResume();
                    break;
                case LevelState.Offer:
                    status.text = "GRIND";
                    stageNumerator.text = string.Empty;
                    stageDenominator.text = string.Empty;
                    m_boss_buttons.showFight();
                    break;
                default:
                    // Any state not listed throws, leaving the display part-updated.
                    throw new ArgumentOutOfRangeException("state", level.State, "LevelState could not be matched.");
            }

            UpdateStatus();
            buildDisplay(level);
        }

        void UpdateStatus() {
            // The animator's boss bool is true only in the Boss state.
            animator.SetBool(animatorBossState, currentLevel.State == LevelState.Boss);
        }

        public void dungeon(ILevel dungeon) {
            currentLevel = dungeon;
            setStage(dungeon);
            // setStage has already set currentLevel and its buttons; this replaces those buttons
            // with the exit button.
            m_boss_buttons.showExit();
        }

        void buildDisplay(ILevel level) {
            // Get pattern
            var enemies = level.getStagePattern();

            // Turn on visible slots
            for (int i = 0; i < stageSlots.Length; i++) {
                // Slots beyond the pattern's length are hidden. Pattern entries beyond the slot
                // count are never shown.
                if (i < enemies.Length) {
                    switch (enemies[i]) {
                        case EnemyType.Boss:
                            stageSlots[i].transform.localScale = Vector3.one * 1.5f;
                            // Slot i is active up to and including the current stage. For example,
                            // with CurrentStage 3, slots 0, 1 and 2 show activeBoss.
                            stageSlots[i].sprite = i < level.CurrentStage ? activeBoss : futureBoss;
                            break;
                        case EnemyType.MiniBoss:
                            stageSlots[i].transform.localScale = Vector3.one * 1.5f;
                            // Mini-bosses use the same 1.5x scale and boss sprites as bosses.
                            stageSlots[i].sprite = i < level.CurrentStage ? activeBoss : futureBoss;
                            break;
                        case EnemyType.Basic:
                        case EnemyType.Ranged:
                        default:
                            // With CurrentStage 3, slots 0 and 1 take pastStages, slot 2 takes
                            // currentStages, and slots 3 onward take futureStages.
                            var collection = ((i < level.CurrentStage - 1)
                                ? pastStages
                                : ((i == level.CurrentStage - 1)
                                    ? currentStages
                                    : futureStages));

                            // Sprites cycle through the chosen array by slot index. For example,
                            // with 2 sprites, slot 3 uses index 1.
                            stageSlots[i].sprite = collection[i % collection.Length];
                            stageSlots[i].transform.localScale = Vector3.one;
                            break;
                    }
                    stageSlots[i].gameObject.SetActive(true);
                }
                else {
                    stageSlots[i].gameObject.SetActive(false);
                }
            }

            // Set location of arrow
            var slot = stageSlots[level.CurrentStage - 1];
            arrowTarget = slot.rectTransform;

            // anchorPercent is the pivot's height as a fraction of the sprite's height. For
            // example, a pivot at 0.25 with a parent 200 tall gives an offset of -150.
            var anchorPercent = slot.sprite.pivot.y / slot.sprite.rect.height;
            arrowOffset = -(arrowTarget.parent.Rect().rect.height * (1f - anchorPercent));

            // Takes the first step straight away rather than waiting for the next Update.
            UpdateArrow();
        }

    }
}
