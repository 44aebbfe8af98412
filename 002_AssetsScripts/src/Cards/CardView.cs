/*
 * Shows one card node from a card tree as a UI element. setNode binds a node, loads the icon from
 * its data and resets the look to locked. updateDisplay shows the card's level. SetState,
 * DisplayState and SetSelected turn the current state and the selection flag into a flip animation
 * and colors. State and selected are shared by these methods, and DisplayState reads both, so set
 * them before displaying.
 */
using System;
using System.Collections.Generic;

using Dorlezo.PlayerCards;
using Dorlezo.Util.Tree;
using static Dorlezo.Util.Tree.CardTree;

using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Effects;

namespace Assets.Scripts.Cards
{
    public class CardView : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_line_parent;

        public List<Image> m_child_lines = new List<Image>();

        [SerializeField]
        [Header("Display")]
        private Button m_button;
        public Button Button
        {
            get { return m_button; }
        }

        [SerializeField]
        private Text m_level;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private Image cardBack;

        [SerializeField]
        private UIColorController colorController;

        [SerializeField]
        [Header("Animation")]
        private Animator cardAnimator;

        /// <summary>
        /// Name of the animator bool parameter. It is set true for owned, available and revealed
        /// cards and false for locked ones.
        /// </summary>
        [SerializeField]
        private string mecanimFlip;

        [SerializeField]
        [Header("Hue Colors")]
        private Color revealed;

        [SerializeField]
        private Color owned;

        [SerializeField]
        private Color selectedRevealed;

        [SerializeField]
        private Color selectedOwned;

        [SerializeField]
        private Color unselectedLocked;

        [SerializeField]
        private Color selectedLocked;

        private TreeNode<Card> m_node;
        public Card Card
        {
            get { return m_node.Value; }
        }

        public TreeNode<Card> Node
        {
            get { return m_node; }
        }

        /// <summary>
        /// ID of the card currently shown. setNode compares the incoming card's ID against it to
        /// decide whether to rebind.
        /// </summary>
        private string displayingValue;

        /// <summary>
        /// Selection flag that DisplayState reads to pick the selected or unselected color of each
        /// pair.
        /// </summary>
        private bool selected;

        /// <summary>
        /// Binds a node and shows it in the locked look. If a node is already bound and the new
        /// card's ID equals displayingValue, it returns early and leaves the existing m_node, icon
        /// and state untouched.
        /// </summary>
        public void setNode(TreeNode<Card> node)
        {
            //If they are the same, nothing to change.
            if (m_node != null && displayingValue == node.Value.ID)
            {
                return;
            }

            // The 'as' cast gives null when m_data is not CardData, and reading Sprite on the next
            // line then throws a NullReferenceException.
            var data = (node.Value.Data.m_data as CardData);

            icon.sprite = data.Sprite;

            m_node = node;

            // Shows the locked look at once: flip reset, revealed front color and locked back
            // color. State then becomes NONE without a redisplay, so the card keeps that look
            // until a later call with a real state. DisplayState does nothing while the state is
            // NONE.
            SetState(CardState.LOCKED, true);

            State = CardState.NONE;

            displayingValue = node.Value.ID;
        }

        public void updateDisplay()
        {
            // The level label's parent is hidden for level 0 or below, but the text is still
            // written.
            m_level.transform.parent.gameObject.SetActive(Node.Value.Level > 0);
            m_level.text = Node.Value.Level.ToString();
        }

        /// <summary>
        /// State of this card
        /// </summary>
        public enum CardState
        {
            NONE,
            OWNED,
            AVAILABLE,
            REVEALED,
            LOCKED
        }

        /// <summary>
        /// Current state of this card
        /// </summary>
        public CardState State { get; private set; }

        /// <summary>
        /// Sets the card to a new state
        /// </summary>
        /// <param name="state">New card state</param>
        /// <param name="updateDisplay">Sets the state and updates colors appropriately</param>
        public void SetState(CardState state, bool updateDisplay)
        {
            State = state;
            // With updateDisplay false only the state changes, and DisplayState must be called
            // later to show it.
            if (updateDisplay)
            {
                DisplayState(true);
            }
        }

        /// <summary>
        /// Updates display appropriately for the card
        /// </summary>
        /// <param name="animate">Should card be flipping or all the way flipped, depending on state</param>
        public void DisplayState(bool animate = true)
        {
            // NONE leaves the display as it is. Values outside the enum reach the default case and
            // throw.
            switch (State)
            {
                case CardState.NONE:
                    break;

                case CardState.OWNED:
                    {
                        if (animate)
                        {
                            cardAnimator.SetBool(mecanimFlip, true);
                        }

                        var color = selected ? selectedOwned : owned;

                        colorController.SetColor(color);
                    }
                    break;

                // AVAILABLE and REVEALED look the same: flipped, with the revealed color pair.
                case CardState.AVAILABLE:
                    {
                        if (animate)
                        {
                            cardAnimator.SetBool(mecanimFlip, true);
                        }

                        var color = selected ? selectedRevealed : revealed;

                        colorController.SetColor(color);
                    }
                    break;

                case CardState.REVEALED:
                    {
                        if (animate)
                        {
                            cardAnimator.SetBool(mecanimFlip, true);
                        }

                        var color = selected ? selectedRevealed : revealed;

                        colorController.SetColor(color);
                    }
                    break;

                case CardState.LOCKED:
                    {
                        // Only this case checks isInitialized. While the animator is not
                        // initialized the flip is skipped, but the colors below are still applied.
                        if (cardAnimator.isInitialized && animate)
                        {
                            cardAnimator.SetBool(mecanimFlip, false);
                        }

                        // The front keeps the revealed colors, and the locked colors go on the
                        // card back.
                        var color = selected ? selectedRevealed : revealed;

                        colorController.SetColor(color);

                        var backColor = selected ? selectedLocked : unselectedLocked;

                        cardBack.color = backColor;
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Recolors for the new selection without animating the flip. In the NONE state nothing
        /// changes.
        /// </summary>
        public void SetSelected(bool setSelected)
        {
            selected = setSelected;
            DisplayState(false);
        }
    }
}
