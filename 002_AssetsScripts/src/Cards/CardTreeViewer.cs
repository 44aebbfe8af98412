/*
 * Builds and runs a scrollable card-tree screen. At game start it loads every CardData asset and
 * has the card manager build a tree. On first opening it sizes the layout, then spawns one
 * CardView per tree node, breadth first, with line images joining each parent to its children.
 * Clicking a card selects it: the top panel shows its sprite, name, modifier texts, cost, level
 * and buttons, and lines are recoloured around it. Purchases, level-ups, rerolls and shuffles go
 * through the card manager and Bank, then card states and displays are refreshed. GameStart must
 * run before firstOpening, since it sets m_card_manager and the tree.
 */
using System;
using System.Collections;
using Assets.Scripts.Balance;
using Assets.Scripts.Cards;
using Assets.Scripts.Lightbox;
using Assets.Scripts.Managers;
using Assets.Scripts.UI.Popups;
using Assets.Scripts.UI.Store;
using Assets.Scripts.Utilities.Extensions;
using Dorlezo.Balance;
using Dorlezo.GameMath;
using Dorlezo.Managers;
using Dorlezo.Management;
using Dorlezo.PlayerCards;
using Dorlezo.Util;
using Dorlezo.Util.Tree;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Math = System.Math;

using Color = UnityEngine.Color;
using ConfirmationDialog = Assets.Scripts.UI.ConfirmationDialog;
using Object = UnityEngine.Object;
using Queue = System.Collections.Generic.Queue<Dorlezo.Util.Tree.CardTree.TreeNode<Dorlezo.PlayerCards.Card>>;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Cards
{
    /// <summary>
    /// Lightbox panel for the card tree, driven by the Awake, firstOpening, opening and closed
    /// overrides below.
    /// </summary>
    public class CardTreeViewer : LightboxObject
    {

        /// <summary>
        /// Resources folder passed to Resources.LoadAll when the card data is loaded.
        /// </summary>
        private const String CARD_LOCATION = "Cards/";

        /// <summary>
        /// Extra length, in layout units, added to line sizes and offsets in drawLine so that
        /// adjoining line pieces overlap.
        /// </summary>
        private const int LINE_OVERLAP = 5;

        [SerializeField]
        private RectTransform m_card_area;

        [SerializeField]
        private RectTransform m_line_area;

        [SerializeField]
        private RectTransform m_scroll_area;

        [SerializeField]
        private GameObject m_card;

        [SerializeField]
        private Button m_purchase_button;

        [SerializeField]
        private Button m_levelup_button;

        /// <summary>
        /// Set in the inspector as a multiple of card height; resize multiplies it by the card
        /// height in place.
        /// </summary>
        [SerializeField]
        private float m_y_start;

        /// <summary>
        /// Vertical gap setting, also a multiple of card height until resize scales it. drawLine
        /// and setup use its absolute value as the gap between rows.
        /// </summary>
        [SerializeField]
        private float m_y_offset;

        /// <summary>
        /// Width-to-height ratio of a card: a 100 wide column with ratio 0.5 gives 200 tall cards.
        /// </summary>
        [SerializeField]
        private float m_ratio;

        [SerializeField]
        private GameObject m_arrow_sprite;

        [SerializeField]
        private GameObject m_line_sprite;

        [SerializeField]
        private GameObject m_corner_sprite;

        [SerializeField]
        [TextArea]
        private String m_default_description = "Description of selected card. Or default description if no card is selected.";

        [SerializeField]
        private Text m_top_description;

        [SerializeField]
        private Image m_top_image;

        [SerializeField]
        private String m_locked_description = "You cannot view this card yet. Purchase cards above this one to reveal it.";

        [SerializeField]
        private Color m_default_line_color;

        [SerializeField]
        private Color m_available_line_color;

        [SerializeField]
        private Color m_owned_line_color;

        [SerializeField]
        private Color m_unavailable_line_color;

        [SerializeField]
        private Text m_relic_display;

        [SerializeField]
        private Text m_cost_display;

        [SerializeField]
        private Text m_level_display;

        [SerializeField]
        private Button m_reroll_button;

        [SerializeField]
        private Button m_shuffle_button;

        /// <summary>
        /// Share of the row gap taken by the vertical line under a card that has more than one
        /// child.
        /// </summary>
        [SerializeField]
        [Range(0.1f, 0.9f)]
        private float m_line_percent = 0.55f;

        /// <summary>
        /// Upper bound, in seconds, of the random pause after each card that becomes AVAILABLE
        /// during an animated state update.
        /// </summary>
        [SerializeField]
        private float m_card_update_period;

        [SerializeField]
        private Text resetCost;

        [SerializeField]
        private Text m_name;

        [SerializeField]
        private Sprite lockedSprite;

        /// <summary>
        /// How many levels past the available cards are shown as REVEALED rather than LOCKED; see
        /// getCardState.
        /// </summary>
        [SerializeField]
        public int m_revealed_depth = 1;

        /// <summary>
        /// Top-panel modifier rows, filled by index from the selected card's modifications.
        /// </summary>
        [SerializeField]
        private CardModEntry[] m_mods;

        private CardTree m_tree;

        /// <summary>
        /// Set once by resize, together with the spacing, line, arrow and card size fields below.
        /// </summary>
        private float m_column_width;

        private float m_column_spacing;

        private float m_line_width;

        private float m_arrow_height;

        private Vector2 m_card_size;

        /// <summary>
        /// View of the tree root. It is the first node spawned in setup and the card that ResetView
        /// selects.
        /// </summary>
        private CardView root;

        /// <summary>
        /// Maps each tree node to its view. spawnNode fills it, and breadth-first loops index it
        /// for every node, so any node without a view throws.
        /// </summary>
        private Dictionary<CardTree.TreeNode<Card>, CardView> m_card_map;

        /// <summary>
        /// For each non-root node, the images that join it to its parent: its arrow, an optional
        /// corner, and the parent's vertical line, which its siblings share.
        /// </summary>
        private Dictionary<CardTree.TreeNode<Card>, List<Image>> m_parent_lines;

        private CardView m_selected;

        private CardData[] m_card_data;

        private CardManager m_card_manager;

        /// <summary>
        /// Kept so that setup and OnDestroy can unsubscribe the same delegate from the premium
        /// balance event.
        /// </summary>
        private System.Action m_premium_changed;

        protected override void Awake()
        {
            base.Awake();
            // Subscribed in Awake so the tree is built at game start, before the panel is ever
            // opened.
            GameManager.OnGameStart += GameStart;
        }

        private void OnDestroy()
        {
            GameManager.OnGameStart -= GameStart;
            Bank.m_alternate_balance_change.StrippedEvent -= UpdateShardDisplay;
            Bank.m_premium_balance_change.StrippedEvent -= m_premium_changed;
        }

        private void GameStart()
        {
            m_card_manager = ManagerPack.GetManager<CardManager>();
            // Keeps the shard text current whenever the alternate balance changes.
            Bank.m_alternate_balance_change.StrippedEvent += UpdateShardDisplay;
            loadCards();
            // loadCards has to run first so that buildTree receives the loaded card data.
            m_card_manager.buildTree(m_card_data);
        }

        protected override void firstOpening()
        {
            // resize has to come before setup because node positions and the scroll height depend
            // on column width and card size.
            resize();
            UpdateShardDisplay();
            setup(m_card_manager.CardTree);
        }

        private void UpdateShardDisplay()
        {
            m_relic_display.text = Bank.Instance.Alternate.ToReadable(4, 2);
        }

        public void rerollTree()
        {
            // When the player can't afford it, the shop opens instead of the confirmation dialog.
            if (!Bank.Instance.canAffordPremium(m_card_manager.RerollCost))
            {
                PopupShop.Popup();
                return;
            }
            ConfirmationDialog.ShowDialog(
                "Reroll Tree",
                "Are you shure you want to spend " + m_card_manager.RerollCost + " gems to reroll the entire tree? You will get all shards back.",
                executeReroll,
                () => { }
            );
        }

        private void executeReroll()
        {
            // Runs only on confirmation; cancelling calls the empty lambda, so no gems are spent.
            Bank.Instance.consumePremium(m_card_manager.RerollCost, "card tree", "reroll");
            // Clears the current selection and resets the top panel before the views are torn
            // down.
            cardViewClicked(null);
            // Unity's Destroy takes effect after the current frame, so childCount and indices stay
            // stable while this loop runs.
            for (int i = 0; i < m_line_area.childCount; i++)
            {
                Destroy(m_line_area.transform.GetChild(i).gameObject);
            }
            for (int i = 0; i < m_card_area.childCount; i++)
            {
                Destroy(m_card_area.transform.GetChild(i).gameObject);
            }
            // The old node keys are dropped here; setup then makes new dictionaries for the new
            // tree anyway.
            m_card_map.Clear();
            m_parent_lines.Clear();
            m_selected = null;
            updateTopDisplay(m_selected);
            m_card_manager.rerollTree(m_card_data);
            setup(m_card_manager.CardTree);
            // Selects the new root and starts the animated state update.
            ResetView();
        }

        public void shuffleNode()
        {
            // Shuffling needs a selected card. updateRerollButtons shows the shuffle button only
            // for non-root, non-leaf cards that aren't locked.
            if (m_selected == null)
            {
                return;
            }

            if (!Bank.Instance.canAffordPremium(m_card_manager.ShuffleCost))
            {
                PopupShop.Popup();
                return;
            }
            ConfirmationDialog.ShowDialog(
                "Shuffle Branch",
                "Are you shure you want to spend " + m_card_manager.ShuffleCost + " gems to shuffle this branch? You will get all shards back.",
                executeShuffle,
                () => { }
            );
        }

        private void executeShuffle()
        {
            Bank.Instance.consumePremium(m_card_manager.ShuffleCost, "card tree", "shuffle");
            // The views are not rebuilt. This loop rebinds every view to its own node and redraws
            // it, so shuffle has to keep the same node objects, or the map lookup throws.
            m_card_manager.shuffle(m_selected.Node);
            CardView cv;
            Queue queue = new Queue();
            queue.Enqueue(m_tree.Root);
            while (queue.Count > 0)
            {
                cv = m_card_map[queue.Dequeue()];
                cv.setNode(cv.Node);
                for (int i = 0; i < cv.Node.ChildCount; i++)
                {
                    queue.Enqueue(cv.Node[i]);
                }
                cv.updateDisplay();
            }
            // Instant update with no random pauses, then reselecting the card refreshes the top
            // panel and line colours.
            updateCardStates(true);
            selectCard(m_selected);
        }

        private void loadCards()
        {
            // Loads the card data only when none is loaded yet, so later calls reuse the same
            // array.
            if (m_card_data == null || m_card_data.Length == 0)
            {
                m_card_data = Resources.LoadAll<CardData>(CARD_LOCATION);
            }
        }

        protected override void closed()
        {
            base.closed();
            // Closing deselects any card and puts the default text back in the top panel.
            cardViewClicked(null);
        }

        protected override void opening()
        {
            base.opening();
            // Each opening returns the view to the root card.
            ResetView();
        }

        private void ResetView()
        {
            // StartCoroutine runs the state sequence at once up to its first pause. The root comes
            // first in breadth-first order, so its state is updated before the top display is
            // refreshed again.
            selectCard(root);
            updateCardStates(false);
            updateTopDisplay(root);
        }

        public void purchaseSelected()
        {
            // buyNode returning false leaves everything as it was. On success the view becomes
            // OWNED right away, and the states of the other cards are updated with animation.
            if (m_selected == null || !m_card_manager.buyNode(m_selected.Node))
            {
                return;
            }
            m_selected.SetState(CardView.CardState.OWNED, true);
            m_selected.updateDisplay();
            DisplayCard(m_selected);
            colorTree();
            updateCardStates(false);
            updateTopDisplay(m_selected);
        }

        public void levelupSelected()
        {
            // Level-ups change only the selected card, so only its modifier texts, display and top
            // panel are refreshed.
            if (m_selected == null || !m_card_manager.levelNode(m_selected.Node))
            {
                return;
            }
            DisplayCard(m_selected);
            m_selected.updateDisplay();
            updateTopDisplay(m_selected);
        }

        private void cardViewClicked(CardView card_view)
        {
            // Clicking the card that is already selected does nothing. Passing null always goes
            // through and clears the selection.
            if (card_view == m_selected && card_view != null)
            {
                return;
            }
            updateTopDisplay(card_view);
            selectCard(card_view);
        }

        private void selectCard(CardView card_view)
        {
            // The old card is unhighlighted before the new one is stored. colorTree then recolours
            // the lines for the new selection, or for none.
            if (m_selected != null)
            {
                clearCard(m_selected);
            }
            m_selected = card_view;
            updateTopDisplay(m_selected);
            if (m_selected != null)
            {
                DisplayCard(m_selected);
            }
            colorTree();
        }

        private void DisplayCard(CardView card)
        {
            card.SetSelected(true);
            // Locked cards hide their name and modifiers and show lockedSprite.
            if (card.State == CardView.CardState.LOCKED)
            {
                m_name.text = string.Empty;
                m_top_image.sprite = lockedSprite;
                foreach (var mod in m_mods)
                {
                    mod.Item = string.Empty;
                }
                return;
            }
            // The card's m_data is cast to CardData; a different type makes the cast throw.
            var data = (CardData)card.Card.Data.m_data;
            m_top_image.sprite = data.Sprite;
            m_name.text = data.Name;
            for (int i = 0; i < m_mods.Length; i++)
            {
                var modEntry = m_mods[i];
                // Rows past the end of the modification list are blanked: with three rows and two
                // modifications, the third row is empty.
                if (data.Modifications.Length <= i)
                {
                    modEntry.Item = string.Empty;
                    continue;
                }
                var mod = data.Modifications[i];
                modEntry.Item = mod.ReadableName;
                // A card at level 0 or below is previewed with its level 1 modifier values.
                var level = Mathf.Max(card.Card.Level, 1);
                var typedMod = mod.CreateModifier(level);
                modEntry.Item = mod.ReadableName + " " + typedMod.ReadableChange();
            }
        }

        private void clearCard(CardView card_view)
        {
            card_view.SetSelected(false);
        }

        /// <summary>
        /// Walks from the given card up to the root and colours each node's parent lines. to_top
        /// moves them last among their siblings, so they are drawn over the other lines.
        /// </summary>
        private void traceParentsUp(CardView node, Color c, bool to_top)
        {
            if (node == null)
            {
                return;
            }
            while (node.Node.HasParent)
            {
                foreach (Image line in m_parent_lines[node.Node])
                {
                    line.color = c;
                    if (to_top)
                    {
                        line.transform.SetAsLastSibling();
                    }
                }
                // The root has no parent-line entry; the loop ends there because HasParent is
                // false.
                node = m_card_map[node.Node.Parent];
            }
        }

        private void updateTopDisplay(CardView card_view)
        {
            updateRerollButtons(card_view);
            if (card_view == null)
            {
                setTopDisplayCleared();
                return;
            }
            // Each state picks one panel layout. An unknown value clears the panel first, then
            // throws.
            switch (card_view.State)
            {
                case CardView.CardState.OWNED:
                    setTopDisplayOwned(card_view);
                    break;
                case CardView.CardState.AVAILABLE:
                    setTopDisplayAvailable(card_view);
                    break;
                case CardView.CardState.REVEALED:
                    setTopDisplayRevealed(card_view);
                    break;
                case CardView.CardState.LOCKED:
                    setTopDisplayLocked(card_view);
                    break;
                case CardView.CardState.NONE:
                    setTopDisplayCleared();
                    break;
                default:
                    setTopDisplayCleared();
                    throw new ArgumentOutOfRangeException(string.Format("Could not match arguement '{0}'", card_view.State));
            }
        }

        private void setTopDisplayOwned(CardView card_view)
        {
            if (m_top_description != null)
            {
                m_top_description.text = string.Empty;
            }
            BigInteger cost;
            // getUpgradeCost reports whether another level can be bought and returns its cost.
            // When no level is left, the cost row is hidden and the level-up button is neither
            // shown nor clickable.
            bool upgradeable = m_card_manager.getUpgradeCost(card_view.Node, out cost);
            setLevelupButton(upgradeable, upgradeable && Bank.Instance.canAffordAlternate(cost));
            setPurchaseButton(false, false);
            updateCostDisplay(upgradeable, cost.ToString());
            updateLevelDisplay(true, card_view.Card.Level, card_view.Card.MaxLevel);
        }

        private void setTopDisplayAvailable(CardView card_view)
        {
            if (m_top_description != null)
            {
                m_top_description.text = string.Empty;
            }
            setLevelupButton(false, false);
            // Buying a new node uses the manager's single NodeCost. The purchase button is shown
            // but can be clicked only if the alternate balance covers it.
            setPurchaseButton(true, Bank.Instance.canAffordAlternate(m_card_manager.NodeCost));
            updateCostDisplay(true, m_card_manager.NodeCost.ToString());
            updateLevelDisplay(false, 0, 0);
        }

        private void setTopDisplayRevealed(CardView card_view)
        {
            if (m_top_description != null)
            {
                m_top_description.text = string.Empty;
            }
            setLevelupButton(false, false);
            setPurchaseButton(false, false);
            updateCostDisplay(false, "0");
            updateLevelDisplay(false, 0, 0);
        }

        private void setTopDisplayLocked(CardView card_view)
        {
            if (m_top_description != null)
            {
                m_top_description.text = m_locked_description;
            }
            setLevelupButton(false, false);
            setPurchaseButton(false, false);
            updateCostDisplay(false, "0");
            updateLevelDisplay(false, 0, 0);
        }

        private void setTopDisplayCleared()
        {
            if (m_top_description != null)
            {
                m_top_description.text = m_default_description;
            }
            setLevelupButton(false, false);
            setPurchaseButton(false, false);
            updateCostDisplay(false, "0");
            updateLevelDisplay(false, 0, 0);
        }

        private void setLevelupButton(bool active, bool interactable)
        {
            updateButton(m_levelup_button, active, interactable);
        }

        private void setPurchaseButton(bool active, bool interactable)
        {
            updateButton(m_purchase_button, active, interactable);
        }

        private void updateCostDisplay(bool active, String cost)
        {
            // Shows or hides the whole parent container of the cost text, calling SetActive only
            // when the state really changes.
            if (m_cost_display.transform.parent.gameObject.activeSelf != active)
            {
                m_cost_display.transform.parent.gameObject.SetActive(active);
            }
            m_cost_display.text = cost;
        }

        private void updateButton(Button button, bool active, bool interactable)
        {
            // Shared by both action buttons and both reroll buttons: visibility is set only on a
            // change, and interactable is always set.
            if (button.gameObject.activeSelf != active)
            {
                button.gameObject.SetActive(active);
            }
            button.interactable = interactable;
        }

        private void updateLevelDisplay(bool active, int level, int max_level)
        {
            if (m_level_display.gameObject.activeSelf != active)
            {
                m_level_display.gameObject.SetActive(active);
            }
            // Writes text such as "3 / 5" even while hidden; hidden states pass "0 / 0".
            m_level_display.text = level + " / " + max_level;
        }

        /// <summary>
        /// One shared container and cost text serve two buttons. No selection or the root shows
        /// reroll with RerollCost. An unlocked inner card shows shuffle with ShuffleCost. Leaves
        /// and locked cards hide the container.
        /// </summary>
        private void updateRerollButtons(CardView card_view)
        {
            m_reroll_button.transform.parent.gameObject.SetActive(true);
            if (card_view == null || !card_view.Node.HasParent)
            {
                var cost = m_card_manager.RerollCost;
                resetCost.text = cost.ToString();
                updateButton(m_reroll_button, true, true);
                updateButton(m_shuffle_button, false, false);
            }
            else if (!card_view.Node.IsLeaf && card_view.State != CardView.CardState.LOCKED)
            {
                var cost = m_card_manager.ShuffleCost;
                resetCost.text = cost.ToString();
                updateButton(m_reroll_button, false, false);
                updateButton(m_shuffle_button, true, true);
            }
            else
            {
                m_reroll_button.transform.parent.gameObject.SetActive(false);
            }
        }

        private void showPurchaseButton()
        {
            m_purchase_button.gameObject.SetActive(true);
        }

        private void hidePurchaseButton()
        {
            m_purchase_button.gameObject.SetActive(false);
        }

        private void resize()
        {
            RectTransform sprite_rect = m_line_sprite.transform as RectTransform;
            m_line_width = sprite_rect.rect.width;
            sprite_rect = m_arrow_sprite.transform as RectTransform;
            m_arrow_height = sprite_rect.rect.height;
            // A row holds five columns plus four gaps. Each column's gap is an eighth of its width,
            // for example a 550 wide area gives 100 wide columns and 12.5 gaps.
            m_column_width = m_scroll_area.rect.width / 5.5f;
            // Spacing is an eighth of the column width.
            m_column_spacing = m_column_width / 8;
            var rt = m_card.transform as RectTransform;
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_column_width);
            // Card height is column width divided by m_ratio; the card prefab is resized so every
            // spawned card has this size.
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_column_width / m_ratio);
            m_card_size = rt.rect.size;
            // Scaled in place, so running resize a second time would scale these values again;
            // only firstOpening calls it.
            m_y_start *= m_card_size.y;
            m_y_offset *= m_card_size.y;
        }

        public void setup(CardTree tree)
        {
            StopAllCoroutines();
            m_tree = tree;
            m_card_map = new Dictionary<CardTree.TreeNode<Card>, CardView>();
            m_parent_lines = new Dictionary<CardTree.TreeNode<Card>, List<Image>>();
            // Height is two margins plus every row plus the gaps between rows. With |y_start| 50,
            // cards 200 tall, |y_offset| 40 and a tree of height 3: 100 + 600 + 80 = 780.
            m_scroll_area.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 2 * Mathf.Abs(m_y_start) + m_card_size.y * m_tree.Height + Mathf.Abs(m_y_offset) * (m_tree.Height - 1));
            var queue = new Queue();
            queue.Enqueue(tree.Root);
            root = null;
            // Breadth-first order spawns the root first and every parent before its children.
            // drawLine needs only the children's columns, not their views.
            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                for (int i = 0; i < node.ChildCount; i++)
                {
                    queue.Enqueue(node[i]);
                }
                CardView new_node = spawnNode(node);
                if (root == null)
                {
                    root = new_node;
                }
            }
            // Replaces the handler of the previous setup call, so each reroll keeps one.
            Bank.m_premium_balance_change.StrippedEvent -= m_premium_changed;
            Bank.m_premium_balance_change.StrippedEvent += m_premium_changed = () => updateRerollButtons(m_selected);
        }

        /// <summary>
        /// States are applied by a coroutine; setup stops any sequence still running before it
        /// builds a new tree.
        /// </summary>
        private void updateCardStates(bool instant)
        {
            StartCoroutine(updateCardStatesSequence(instant));
        }

        private void resetLineColors()
        {
            // Resets every line to the default colour before colorTree paints the selection's path
            // and subtree.
            foreach (var node in BreadthSearch())
            {
                colorChildren(node, m_default_line_color);
            }
        }

        private void colorChildren(CardTree.TreeNode<Card> node, Color c)
        {
            // Colours every child's parent lines, including the shared vertical line under this
            // node.
            if (node.IsLeaf) return;
            for (int i = 0; i < node.ChildCount; i++)
            {
                foreach (Image img in m_parent_lines[node[i]])
                {
                    img.color = c;
                }
            }
        }

        /// <summary>
        /// Order matters. Everything is reset first. Then the path from the selection up to the
        /// root takes the owned colour. Last, each line in the selection's subtree is coloured by
        /// whether its parent is owned; with no selection this covers the whole tree.
        /// </summary>
        private void colorTree()
        {
            resetLineColors();
            traceParentsUp(m_selected, m_owned_line_color, true);
            foreach (var node in BreadthSearch(m_selected == null ? null : m_selected.Node))
            {
                colorChildren(node, getCardState(node) == CardView.CardState.OWNED ? m_available_line_color : m_unavailable_line_color);
            }
        }

        private IEnumerator updateCardStatesSequence(bool instant)
        {
            // Collects only the views whose state differs from the computed one. The state is
            // computed again when it is applied, since the coroutine may resume several frames
            // later.
            var list = new List<CardView>();
            foreach (var node in BreadthSearch())
            {
                CardView card_view = m_card_map[node];
                CardView.CardState state = getCardState(node);
                if (state != card_view.State)
                {
                    list.Add(card_view);
                }
            }
            foreach (var item in list)
            {
                var to = getCardState(item.Node);
                item.SetState(to, instant);
                // Pauses only for cards becoming AVAILABLE in animated mode, so those appear one
                // by one at random intervals.
                if (!instant && to == CardView.CardState.AVAILABLE)
                {
                    yield return new WaitForSeconds(Random.Range(0f, m_card_update_period));
                }
            }
        }

        /// <summary>
        /// Lazy breadth-first walk from the given node, or from the tree root when none is given.
        /// It yields each node after queuing its children.
        /// </summary>
        private IEnumerable<CardTree.TreeNode<Card>> BreadthSearch(CardTree.TreeNode<Card> root = null)
        {
            var queue = new Queue();
            if (root == null)
            {
                root = m_tree.Root;
            }
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                for (int i = 0; i < node.ChildCount; i++)
                {
                    queue.Enqueue(node[i]);
                }
                yield return node;
            }
        }

        /// <summary>
        /// Counts the steps up to the nearest bought ancestor. Parent bought gives 1 (AVAILABLE);
        /// with m_revealed_depth 1, grandparent bought gives 2 (REVEALED) and 3 or more gives
        /// LOCKED. With no bought ancestor the count is depth plus 1, so an unbought root is
        /// AVAILABLE.
        /// </summary>
        private CardView.CardState getCardState(CardTree.TreeNode<Card> node)
        {
            if (node.Value.Status == CardStatus.BOUGHT)
            {
                return CardView.CardState.OWNED;
            }
            int distance = 0;
            while (node != null && node.Value.Status != CardStatus.BOUGHT)
            {
                node = node.Parent;
                ++distance;
            }
            if (distance == 0)
            {
                return CardView.CardState.OWNED;
            }
            if (distance == 1)
            {
                return CardView.CardState.AVAILABLE;
            }
            if (distance <= m_revealed_depth + 1)
            {
                return CardView.CardState.REVEALED;
            }
            return CardView.CardState.LOCKED;
        }

        private Vector3 positionByNode(CardTree.TreeNode<Card> node)
        {
            return new Vector3(columnPosition(node.Column), rowPosition(node.Depth));
        }

        private float columnPosition(int column)
        {
            // Column 2 is centred at x = 0. With 100 wide columns and 12.5 gaps, column 0 sits at
            // -225 and column 4 at 225.
            return (m_column_width + m_column_spacing) * (column - 2);
        }

        private float rowPosition(int row)
        {
            // Each row lies one card height plus |y_offset| lower when y_offset is negative. With
            // cards 200 tall and y_offset -40, row 2 is 480 below y_start.
            return m_y_start + (m_y_offset - m_card_size.y) * row;
        }

        private CardView spawnNode(CardTree.TreeNode<Card> node)
        {
            Vector3 pos = positionByNode(node);
            // Instantiate places the card in world space. SetParent with false keeps its local
            // values, so pos ends up as its position inside m_card_area.
            CardView card_view = Instantiate(m_card, pos, Quaternion.identity).GetComponent<CardView>();
            card_view.transform.SetParent(m_card_area, false);
            card_view.setNode(node);
            // The lambda captures this view, so each card's button selects its own view.
            card_view.Button.onClick.AddListener(() => cardViewClicked(card_view));
            m_card_map[node] = card_view;
            drawLine(card_view);
            card_view.updateDisplay();
            return card_view;
        }

        /// <summary>
        /// Draws a vertical line down from the bottom of the card. Each child then gets an arrow
        /// down to its top, plus a horizontal corner piece when the child sits in another column.
        /// </summary>
        private void drawLine(CardView card_view)
        {
            CardTree.TreeNode<Card> node = card_view.Node;
            Vector2[] children = new Vector2[node.ChildCount];
            if (children.Length == 0) return;
            for (int i = 0; i < node.ChildCount; i++)
            {
                children[i] = new Vector2(columnPosition(node[i].Column), rowPosition(node.Depth + 1));
            }
            float height = 0;
            if (children.Length == 1)
            {
                // A single child gets one line across the whole gap minus the arrow: a gap of 40
                // with an arrow 10 tall gives 30 + 10 = 40.
                height = (Math.Abs(m_y_offset) - m_arrow_height) + 2 * LINE_OVERLAP;
            }
            else
            {
                // With several children the vertical line covers only m_line_percent of the gap:
                // 40 × 0.55 = 22. The arrows and corners start where it ends.
                height = Math.Abs(m_y_offset) * m_line_percent;
            }
            var line = spawnLine(m_line_sprite, m_line_area, new Vector3(columnPosition(node.Column), rowPosition(node.Depth) - m_card_size.y + LINE_OVERLAP), Quaternion.identity, Vector3.one);
            ((RectTransform)line.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height + LINE_OVERLAP + m_line_width / 2);
            List<Image> pooled_line = new List<Image>();
            Image parent_line = line.GetComponent<Image>();
            card_view.m_child_lines.Add(parent_line);
            for (int i = 0; i < children.Length; i++)
            {
                pooled_line.Clear();
                Vector2 child = children[i];
                // The arrow starts height below the parent's bottom edge, plus half a line width,
                // and its length reaches down to the child's top plus the overlap.
                Vector2 local_pos = new Vector2(child.x, child.y + (Math.Abs(m_y_offset) - height + m_line_width / 2));
                float span = local_pos.x - columnPosition(node.Column);
                line = spawnLine(m_arrow_sprite, m_line_area, local_pos, Quaternion.identity, Vector3.one);
                RectTransform rt = line.transform.Rect();
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, local_pos.y - child.y + LINE_OVERLAP);
                pooled_line.Add(line.GetComponent<Image>());
                if (Math.Abs(span) > 0.001f)
                {
                    // The corner is mirrored horizontally when the child is to the right of the
                    // parent.
                    Vector3 invert = (span) < 0 ? Vector3.one : new Vector3(-1, 1, 1);
                    local_pos.x = child.x;
                    line = spawnLine(m_corner_sprite, m_line_area, local_pos, Quaternion.identity, invert);
                    rt = line.transform as RectTransform;
                    if (rt != null)
                    {
                        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Math.Abs(span));
                        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_line_width);
                    }
                    pooled_line.Add(line.GetComponent<Image>());
                }
                card_view.m_child_lines.AddRange(pooled_line);
                // The parent's vertical line is added after AddRange, so m_child_lines holds it
                // only once while every child's parent list includes it. A copy is stored because
                // pooled_line is cleared for the next child.
                pooled_line.Add(parent_line);
                m_parent_lines[node[i]] = new List<Image>(pooled_line);
            }
        }

        private GameObject spawnLine(GameObject prefab, Transform parent, Vector3 local_pos, Quaternion rotation, Vector3 local_scale)
        {
            // Same local-position approach as spawnNode: after SetParent with false, local_pos and
            // local_scale hold inside the parent.
            GameObject new_go = Instantiate(prefab, local_pos, rotation);
            new_go.transform.localScale = local_scale;
            new_go.transform.SetParent(parent, false);
            return new_go;
        }
    }
}
