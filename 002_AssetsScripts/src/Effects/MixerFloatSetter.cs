/*
 * Writes one float to several exposed AudioMixer parameters at once; the bool variant sends 1 or
 * 0.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Scripts.Effects
{
    public class MixerFloatSetter : MonoBehaviour {
        [SerializeField]
        private string[] parameters;

        [SerializeField]
        private AudioMixer mixer;

        public void Set(float value)
        {
            foreach (var s in parameters)
            {
                mixer.SetFloat(s, value);
            }
        }

        public void Set01(bool value)
        {
            Set(value? 1 : 0);
        }
    }
}
