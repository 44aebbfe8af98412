/*
 * Cost button with a value-change label; setValueChange writes it only when that Text is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Buttons.Interfaces;

namespace Assets.Scripts.UI.Buttons
{
    public class CostValueButton : CostButton, IValueChangeButton
    {

        [SerializeField] private Text m_value_text;

        public void setValueChange(string text)
        {
            if(m_value_text != null)
                m_value_text.text = text;
        }
    }
}
