/*
 * Drives a row of store buttons, each tied to one level count of one item. init labels each button
 * with its level and shows only the always-visible ones. updateCost fills in cost, value and
 * affordability from the item. showButtons reveals more buttons for a few seconds, and Update
 * hides them again when that time runs out. Clicks go to the callback from addButtonCallback, with
 * the item index and the button's level.
 */
using UnityEngine;
using System;
using Assets.Scripts.UI.Buttons;
using Dorlezo.GameMath;
using Dorlezo.Util.Store;
using Assets.Scripts.Shop;
using Dorlezo.Managers;

namespace Assets.Scripts.UI
{
    public class MultiLevelStoreButtons : MonoBehaviour
    {
        /// <summary>
        /// The label is prefix, level and suffix joined, so prefix "x" with level 10 gives "x10".
        /// </summary>
        private const string LEVEL_FORMAT = "{0}{1}{2}";

        [SerializeField]
        private LevelButton[] m_buttons;
        [SerializeField]
        string m_level_prefix = string.Empty;
        [SerializeField]
        public string m_level_suffix = string.Empty;

        int m_item_index;
        /// <summary>
        /// These are the seconds left before the extra buttons hide. showButtons sets this to
        /// DISPLAY_TIME and Update counts it down.
        /// </summary>
        float m_show_time;
        const float DISPLAY_TIME = 3f;

        string m_unlock_action = string.Empty;
        string m_level_action = string.Empty;

        public void init(int item_index, string unlock_action, string level_action)
        {
            m_item_index = item_index;
            m_unlock_action = unlock_action;
            m_level_action = level_action;
            for (int i = 0; i < m_buttons.Length; i++)
            {
                m_buttons[i].m_button.setAction(formatLevel(m_buttons[i]));
                m_buttons[i].m_button.gameObject.SetActive(m_buttons[i].m_active_always);
            }
        }

        /// <summary>
        /// While time is left, Update counts down. After that it hides the non-permanent buttons on
        /// every frame, not just once.
        /// </summary>
        private void Update()
        {
            if (m_show_time > 0f)
                m_show_time -= Time.deltaTime;
            else
                hideButtons();
        }

        void hideButtons()
        {
            foreach (var button in m_buttons)
            {
                if (!button.m_active_always) button.m_button.gameObject.SetActive(false);
            }
        }

        public void showButtons()
        {
            // A non-permanent button is shown only when the button shown just before it is
            // interactable. With levels 1 (always shown), 10 and 100, if level 10 cannot be
            // afforded, the level 100 button stays hidden.
            bool shown = false;
            m_show_time = DISPLAY_TIME;
            foreach (var button in m_buttons)
            {
                if (button.m_active_always || shown)
                {
                    button.m_button.gameObject.SetActive(true);
                    shown = button.m_button.interactable;
                }
            }
        }

        public void addButtonCallback(Action<int, int> callback)
        {
            foreach (var button in m_buttons)
            {
                // The lambda captures this copy, so each listener passes its own button's level.
                // m_item_index is read at click time, so it reflects the latest init.
                LevelButton b = button;
                button.m_button.onClick.AddListener(() => callback(m_item_index, b.m_level));
            }
        }

        public void updateCost<T>(IMultiLevelStoreItem<T> item, Func<T, string> toString)
        {
            for (int i = 0; i < m_buttons.Length; i++)
            {
                var button = m_buttons[i];
                setupButton(button, item.getLevelDiffCost(button.m_level), item.IsUnlocked, toString(item.getLevelDiffValue(button.m_level)));
            }
        }

        /// <summary>
        /// The unlock or level action is set first; a button above level one then shows its
        /// formatted level instead, the first button its value line.
        /// </summary>
        void setupButton(LevelButton button, BigInteger cost, bool unlocked, string value)
        {
            button.m_button.setCost(cost.ToReadable());
            button.m_button.setAction(unlocked ? m_level_action : m_unlock_action);
            if (button.m_level > 1) button.m_button.setAction(formatLevel(button));
            else button.m_button.setValueChange(value);
            // Affordability is checked against gold only, at the moment updateCost runs.
            button.m_button.interactable = Bank.Instance.canAffordGold(cost);
        }

        string formatLevel(LevelButton button)
        {
            return string.Format(LEVEL_FORMAT, m_level_prefix, button.m_level, m_level_suffix);
        }

        [Serializable]
        public struct LevelButton
        {
            public bool m_active_always;
            public int m_level;
            public CostValueActionButton m_button;
        }
    }
}
