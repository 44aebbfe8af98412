/*
 * Swaps what the lightbox shows. Switch clears the current solo view and passes Show as the
 * callback. Show first points an optional paired switch at returnTo, so that pressing the paired
 * switch next leads back, and then shows switchTo.
 */
using UnityEngine;

namespace Assets.Scripts.Lightbox
{
    public class SwitchLightbox : MonoBehaviour
    {
        [SerializeField]
        private Lightbox lightbox;

        [SerializeField]
        private LightboxObject switchTo;

        public LightboxObject SwitchTo { get { return switchTo; } set { switchTo = value; } }

        [SerializeField]
        private SwitchLightbox otherSwitch;

        [SerializeField]
        private LightboxObject returnTo;

        public void Switch()
        {
            lightbox.ClearSolo(true, Show);
        }

        public void Show()
        {
            if (otherSwitch != null)
            {
                otherSwitch.SwitchTo = returnTo;
            }

            lightbox.showNext(switchTo);
        }
    }
}
