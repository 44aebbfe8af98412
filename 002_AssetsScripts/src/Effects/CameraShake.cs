/*
 * Moves the target transforms to produce two effects that combine in each LateUpdate. One is a
 * one-off impulse along a random direction in the x-y plane, shaped by impulseCurve. The other is
 * a sine shake on x and y whose frequencies decay before it eases back to the origin. The shake
 * steps through DORMANT, SHAKING and ENDING, while the impulse runs as long as impulseTime is at
 * most 1. Targets are set as world positions around the origin, and disabling the component
 * returns them there.
 */
using System.Linq;
using Assets.Scripts.Utilities;
using UnityEngine;

namespace Assets.Scripts.Effects
{
    public class CameraShake : MonoBehaviour
    {
        [SerializeField]
        private float shakeMultiplier = 1f;
        [SerializeField, Tooltip("Sine frequency when Start() is called")]
        private Vector3 startFrequencies;
        [SerializeField, Tooltip("Frequency will be reduced over the length of the shake")]
        private Vector3 frequencyReduce;
        [SerializeField, Tooltip("Speed at which to return to normal after shaking completes")]
        private float shakeEndSpeed;
        [SerializeField]
        private AnimationCurve impulseCurve;
        [SerializeField, Tooltip("Transforms to be affected by shake")]
        private Transform[] targets;

        private enum ShakeState
        {
            DORMANT,
            SHAKING,
            ENDING
        }

        private ShakeState shakeState;
        /// <summary>
        /// Two phases: index 0 drives x and index 1 drives y, so z stays 0.
        /// </summary>
        private SinePhase[] sinePhases;
        private Vector3 impulseTarget;
        private float impulseTime;
        /// <summary>
        /// Zero until Impulse is called, so impulseTime stays 0 and LateUpdate keeps applying the
        /// zero impulse target, holding targets at the origin.
        /// </summary>
        private float impulseSpeed;

        private void Start()
        {
            sinePhases = new SinePhase[2];
            shakeState = ShakeState.DORMANT;
        }

        private void OnDisable()
        {
            shakeState = ShakeState.DORMANT;
            // Destroyed targets are skipped; the rest go back to the origin.
            foreach (var transform in targets.Where(t => t))
            {
                transform.position = Vector3.zero;
            }
        }

        /// <summary>
        /// Calls on a disabled component are ignored. A new impulse restarts from time 0 and
        /// replaces any running one.
        /// </summary>
        public void Impulse(float amplitude, float speed)
        {
            if (!enabled)
            {
                return;
            }
            var angle = Random.Range(0, Mathf.PI * 2);
            // A unit vector at a random angle, scaled by amplitude: amplitude 2 at angle 0 targets
            // (0, 2, 0).
            impulseTarget = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0) * amplitude;
            impulseSpeed = speed;
            impulseTime = 0;
        }

        /// <summary>
        /// Restarts from the full startFrequencies and amplitude times shakeMultiplier, even while
        /// shaking or ending.
        /// </summary>
        public void Shake(float amplitude)
        {
            if (!enabled)
            {
                return;
            }
            shakeState = ShakeState.SHAKING;
            for (var i = 0; i < sinePhases.Length; i++)
            {
                sinePhases[i] = new SinePhase(amplitude * shakeMultiplier, startFrequencies[i]);
            }
        }

        private void UpdateImpulse()
        {
            // impulseSpeed is in curve units per second, so speed 4 runs through the curve in 0.25
            // s.
            impulseTime += Time.deltaTime * impulseSpeed;
            var pos = impulseTarget * impulseCurve.Evaluate(impulseTime);
            foreach (var t in targets)
            {
                t.position = pos;
            }
            // Once the time reaches 1 the targets are put back at the origin, and after it passes
            // 1 LateUpdate stops calling this method.
            if (impulseTime >= 1)
            {
                foreach (var t in targets)
                {
                    t.position = Vector3.zero;
                }
            }
        }

        public void LateUpdate()
        {
            // The impulse is applied first so that ShakeCamera can add its offset to this frame's
            // impulse position.
            if(impulseTime <= 1)
            {
                UpdateImpulse();
            }
            switch (shakeState)
            {
                case ShakeState.DORMANT:
                    // Do nothing until shaking begins
                    return;
                case ShakeState.SHAKING:
                    ShakeUpdate();
                    break;
                case ShakeState.ENDING:
                    EndShakeUpdate();
                    break;
            }
        }

        private void ShakeUpdate()
        {
            ShakeCamera();
            for (var i = 0; i < sinePhases.Length; i++)
            {
                // Each frequency falls linearly by frequencyReduce per second. A start of 20 with
                // a reduce of 10 drops below 1 after about 1.9 s, and the state turns ENDING once
                // both frequencies are below 1.
                var newFrequency = Mathf.MoveTowards(sinePhases[i].GetFrequency(), 0.0f, frequencyReduce[i] * Time.deltaTime);
                sinePhases[i].SetNewFrequency(newFrequency, Time.time);
            }
            if (sinePhases.All(sinePhase => sinePhase.GetFrequency() < 1))
            {
                shakeState = ShakeState.ENDING;
            }
        }

        private void EndShakeUpdate()
        {
            var finished = true;
            foreach (var t in targets)
            {
                // A lerp by deltaTime times shakeEndSpeed eases each target toward the origin.
                // When all targets are within 0.01, they are snapped to zero and the shake goes
                // DORMANT.
                t.position = Vector3.Lerp(t.position, Vector3.zero, Time.deltaTime * shakeEndSpeed);
                if (Vector3.Distance(t.position, Vector3.zero) > 0.01)
                    finished = false;
            }
            if (finished)
            {
                shakeState = ShakeState.DORMANT;
                foreach (var t in targets)
                {
                    t.position = Vector3.zero;
                }
            }
        }

        private void ShakeCamera()
        {
            var newPosition = Vector3.zero;

            for (var i = 0; i < sinePhases.Length; i++)
            {
                newPosition[i] = sinePhases[i].Evaluate(Time.time);
            }
            foreach (var t in targets)
            {
                // Offsets are added to the impulse's position of this frame, or to the origin once
                // no impulse runs, so the shake does not accumulate.
                t.position = (impulseTime <= 1 ? t.position : Vector3.zero) + newPosition;
            }
        }
    }
}
