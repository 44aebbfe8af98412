/*
 * Runs an animated title banner. showIntro colours the backgrounds and texts, fills the title and
 * intro text, and sets the animator's Show flag. closeInto clears that flag after closeDelay and
 * deactivates the animator's object after a further disableDelay. The shown flag makes a repeated
 * show, or a close without a show, do nothing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class SetIntro : MonoBehaviour
    {
        [SerializeField]
        private Text m_title_text;

        [SerializeField]
        private Text m_intro_text;

        [SerializeField]
        private Animator m_animator;

        [SerializeField]
        private Image[] colouredBackgrounds;

        [SerializeField]
        private Text[] colouredTexts;

        [SerializeField]
        private float closeDelay;

        [SerializeField]
        private float disableDelay;

        [SerializeField]
        private UnityEvent onClose;

        private bool shown;

        public void showIntro( string title_text )
        {
            showIntro( title_text, string.Empty );
        }

        private void OnDisable()
        {
            // The animator is switched off along with this object; both showing and closing enable
            // it again before they set Show.
            m_animator.enabled = false;
        }

        public void showPrestige()
        {
            showIntro( "PRESTIGE", string.Empty, Color.white, Color.black );
        }

        public void showIntro( string title_text, string intro_text )
        {
            // Default colours are black backgrounds with white text; showPrestige uses the
            // reverse.
            showIntro( title_text, intro_text, Color.black, Color.white );
        }

        public void showIntro( string title_text, string intro_text, Color background, Color text )
        {
            if( shown )
            {
                return;
            }

            foreach( Image img in colouredBackgrounds )
            {
                img.color = background;
            }

            foreach( Text t in colouredTexts )
            {
                t.color = text;
            }

            m_title_text.text = title_text;
            m_intro_text.text = intro_text;
            StopAllCoroutines();
            m_animator.gameObject.SetActive( true );
            m_animator.enabled = true;
            m_animator.SetBool( "Show", true );
            shown = true;
        }

        public void closeInto()
        {
            if( !shown )
            {
                return;
            }

            // shown clears at once, so showIntro can run again before the delayed close finishes,
            // and then stops that close so it does not hide the new banner.
            StartCoroutine( CloseIntoDelay() );
            shown = false;
        }

        private IEnumerator CloseIntoDelay()
        {
            yield return new WaitForSeconds( closeDelay );

            m_animator.enabled = true;
            // onClose runs as the hide starts, before the disableDelay wait, not when the object
            // is finally deactivated.
            onClose.Invoke();
            m_animator.SetBool( "Show", false );

            yield return new WaitForSeconds( disableDelay );

            // With closeDelay 0.5 and disableDelay 1, the animator's object goes inactive 1.5
            // seconds after closeInto.
            m_animator.gameObject.SetActive( false );
        }
    }
}
