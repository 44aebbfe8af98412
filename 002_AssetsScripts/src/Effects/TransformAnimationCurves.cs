/*
 * Drives a transform's position, rotation and scale from animation curves every frame, for each
 * enabled channel and axis, sampled at game time.
 */
using UnityEngine;

namespace Assets.Scripts.Effects
{
    public class TransformAnimationCurves : MonoBehaviour
    {
        [SerializeField]
        private bool enablePosition, enableRotation, enableScale;
        [SerializeField]
        private TransformCurve position, rotation, scale;

        private void Update()
        {
            // Curves are sampled at Time.time, so they play from game start rather than from when
            // this component was enabled.
            float time = Time.time;

            if (enablePosition)
            {
                transform.position = position.ApplyAbsolute(transform.position, time);
            }
            if (enableRotation)
            {
                // Rotation is written as Euler angles in degrees.
                transform.eulerAngles = rotation.ApplyAbsolute(transform.eulerAngles, time);
            }
            if (enableScale)
            {
                transform.localScale = scale.ApplyAbsolute(transform.localScale, time);
            }
        }
    }

    [System.Serializable]
    public class TransformCurve
    {
        [SerializeField]
        private bool enableX, enableY, enableZ;

        [SerializeField]
        private AnimationCurve x, y, z;

        /// <summary>
        /// Enabled axes are replaced by their curve value, and disabled axes keep the value passed
        /// in. For example, with only Y enabled and y(2) = 1, the vector (3, 0, 5) at time 2
        /// becomes (3, 1, 5).
        /// </summary>
        public Vector3 ApplyAbsolute(Vector3 vector, float time)
        {
            if (enableX)
            {
                vector.x = x.Evaluate(time);
            }

            if (enableY)
            {
                vector.y = y.Evaluate(time);
            }

            if (enableZ)
            {
                vector.z = z.Evaluate(time);
            }

            return vector;
        }
    }
}
