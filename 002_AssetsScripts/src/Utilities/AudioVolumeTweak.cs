/*
 * Sets the AudioSource volume each frame from an AnimationCurve. The curve is sampled at the
 * seconds of unscaled real time since the last TweakAudio call.
 */
using UnityEngine;
using System.Collections;

namespace Assets.Scripts.Utilities
{
	public class AudioVolumeTweak : MonoBehaviour
	{
		[SerializeField]
        AnimationCurve m_VolumeCurve;
		
		[SerializeField]
        AudioSource m_Source;
		
		float m_Time;
		
        public void TweakAudio()
        {
			m_Time = Time.realtimeSinceStartup;
			// Stopping first leaves only one loop writing the volume, and each new call restarts
			// the curve at zero.
			StopAllCoroutines();
			StartCoroutine(_TweakAudio());
        }
		
		IEnumerator _TweakAudio()
		{
			while(true)
			{	
				m_Source.volume = m_VolumeCurve.Evaluate(Time.realtimeSinceStartup - m_Time);
				yield return null;
			}
		}
	}
}
