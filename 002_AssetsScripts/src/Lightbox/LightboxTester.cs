/*
 * Passes each listed lightbox to showNext on Start. Only the first opens, because later calls find
 * one already active.
 */
using UnityEngine;

namespace Assets.Scripts.Lightbox
{
    public class LightboxTester : MonoBehaviour
    {
        public Lightbox m_lightbox;
        public LightboxObject[] m_objects;

        public void Start()
        {
            foreach (LightboxObject m_object in m_objects)
            {
                m_lightbox.showNext(m_object);
            }
        }
    }
}
