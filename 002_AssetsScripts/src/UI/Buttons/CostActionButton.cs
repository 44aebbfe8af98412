/*
 * Adds an action label to the cost button; setAction skips writing when no label Text is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Buttons.Interfaces;


namespace Assets.Scripts.UI.Buttons
{
    public class CostActionButton : CostButton, IActionButton
    {

        [SerializeField] private Text m_action_text;

        public void setAction(string text)
        {
            if (m_action_text != null)
                m_action_text.text = text;
        }

    }
}
