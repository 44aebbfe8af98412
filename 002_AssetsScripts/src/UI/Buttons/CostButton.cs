/*
 * A Button that also shows a cost label; setCost writes the string, and does nothing when no Text
 * is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Buttons.Interfaces;


namespace Assets.Scripts.UI.Buttons
{
    public class CostButton : Button, ICostButton
    {
        [SerializeField] private Text m_cost_text;

        public void setCost(string text)
        {
            if(m_cost_text != null)
                m_cost_text.text = text;
        }
    }
}
