/*
 * Flies a hero projectile from start to target over distance divided by speed seconds, then hides
 * it; onStrike runs through a PermaTime timer after the same time, with the projectile's position
 * then. Update moves it straight when Lerp is set, otherwise on a curve, and turns it to face its
 * motion.
 */
using System;
using System.Collections;
using Assets.Scripts.Utilities;
using UnityEngine;

namespace Assets.Scripts.Heros
{
    public class HeroProjectile : MonoBehaviour
    {

        private float m_time = 0;
        private float m_travel_Time;

        private Vector3 m_start;
        private Vector3 m_target;
        private Vector3 center;
        private Coroutine m_hide;

        public SkeletonAnimation SkeletonAnimation;

        public bool Lerp { private get; set; }

        public void launch(float speed, Vector3 start, float rotation, Vector3 target, Action<Vector3> onStrike)
        {
            m_start = start;
            transform.position = m_start;
            transform.rotation = Quaternion.Euler(0, 0, rotation);
            m_target = target;
            m_time = 0;
            // The curve pivots on a point 1.5 units below the midpoint, with both ends stored
            // relative to it: start (0,0,0) and target (4,0,0) give centre (2,-1.5,0), and Slerp
            // passes (2,1,0) midway, one unit above the line.
            center = (m_start + m_target)*0.5f - new Vector3(0f, 1.5f, 0f);
            m_target -= center;
            m_start -= center;
            gameObject.SetActive(true);
            m_travel_Time = Vector3.Distance(start, target)/speed;
            // A hide from an earlier launch is stopped so it can't end this flight early.
            if (m_hide != null) StopCoroutine(m_hide);
            m_hide = StartCoroutine(hide(m_travel_Time));

            PermaTime.SetTimer(m_travel_Time, () => { onStrike(transform.position); });
        }

        private void Update()
        {
            m_time += Time.deltaTime;
            Vector3 old = transform.position;

            if (Lerp)
            {
                // Both interpolations clamp the fraction at 1, so the projectile rests on the
                // target until hidden.
                transform.position = Vector3.Lerp(m_start, m_target, m_time / m_travel_Time) + center;
            }
            else
            {
                transform.position = Vector3.Slerp(m_start, m_target, m_time / m_travel_Time) + center;
            }

            // The angle runs from the facing axis to this frame's movement; it is negated for
            // upward motion and turned 180 degrees left of x = 0.
            float angle = Vector3.Angle(transform.lossyScale.x > 0 ? Vector3.left : Vector3.right, transform.position - old);
            if ((transform.position - old).y > 0) { angle *= -1; }
            if (transform.position.x < 0) { angle += 180; }
            transform.rotation = Quaternion.Euler(0, 0, angle);
        }

        IEnumerator hide(float time)
        {
            yield return new WaitForSeconds(time);
            gameObject.SetActive(false);
        }

        public void setSkeleton(SkeletonDataAsset data_asset)
        {
            SkeletonAnimation.skeletonDataAsset = data_asset;
            SkeletonAnimation.Reset();
        }
    }
}
