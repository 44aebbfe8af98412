/*
 * Cost button with two extra labels, an action and a value change, each set by its own method;
 * either setter does nothing while its Text is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Buttons.Interfaces;

namespace Assets.Scripts.UI.Buttons
{
    public class CostValueActionButton : CostButton, IActionButton, IValueChangeButton
    {

        [SerializeField] private Text m_value_text;
        [SerializeField] private Text m_action_text;

        public void setAction(string text)
        {
            if (m_action_text != null)
                m_action_text.text = text;
        }

        public void setValueChange(string text)
        {
            if (m_value_text != null)
                m_value_text.text = text;
        }
    }
}
