using UnityEngine;

namespace Assets.Scripts.Effects
{
    /// <summary>
    /// A sine oscillator whose frequency can change without a jump: the phase reached at the time
    /// of the change carries on at the new frequency.
    /// </summary>
    public class SinePhase
    {
        private readonly float amplitude;
        private float frequency;
        private float phase;
        private float since;

        public SinePhase(float amplitude, float frequency)
        {
            this.amplitude = amplitude;
            this.frequency = frequency;
            since = Time.time;
        }

        public float GetFrequency()
        {
            return frequency;
        }

        public void SetNewFrequency(float frequency, float time)
        {
            phase = PhaseAt(time);
            since = time;
            this.frequency = frequency;
        }

        public float Evaluate(float time)
        {
            return amplitude * Mathf.Sin(PhaseAt(time));
        }

        private float PhaseAt(float time)
        {
            return phase + 2f * Mathf.PI * frequency * (time - since);
        }
    }
}
