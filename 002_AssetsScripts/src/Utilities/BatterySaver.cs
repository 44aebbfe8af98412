/*
 * Switches vSync between waiting for every second vertical blank and every blank; on a 60 Hz
 * display that caps the frame rate at 30 or 60.
 */
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public class BatterySaver : MonoBehaviour
    {
        public void Enable()
        {
            QualitySettings.vSyncCount = 2;
        }

        public void Disable()
        {
            QualitySettings.vSyncCount = 1;
        }

        public void SetEnabled(bool e)
        {
            if (e)
            {
                Enable();
            }
            else
            {
                Disable();
            }
        }
    }
}
