/*
 * Shows a stage countdown as whole-second text (F0 rounds, so 12.6 becomes "13s") and a bar filled
 * by time divided by max. show and hide toggle the whole object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class StageTimer : MonoBehaviour
    {

        [SerializeField] protected Text m_timer_number;
        [SerializeField] protected Image m_timer_bar;


        public void setTimer(float time, float max) {
            m_timer_number.text = time.ToString("F0") + "s";
            m_timer_bar.fillAmount = time / max;
        }

        public void show() {
            gameObject.SetActive(true);
        }

        public void hide() {
            gameObject.SetActive(false);
        }
    }
}
