/*
 * Moves a poolable object with simple physics. Each frame, drag pulls velocity toward zero,
 * acceleration is added, and the velocity moves the position. While the object is active, a
 * coroutine adds bounceForce every bouncePeriod seconds for bounceTime seconds. Activate, which
 * Start also calls, resets the remaining time and starts that coroutine. Deactivate zeroes the
 * time so the loop ends at its next check, and IsActive reports whether any time remains.
 */
using Assets.Scripts.Utilities.Pool;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Movement
{
    public class Bouncer : MonoBehaviour, Poolable
    {
        [SerializeField]
        private float bouncePeriod;

        [SerializeField]
        private Vector3 bounceForce;

        [SerializeField]
        private float bounceTime;

        [SerializeField]
        private Vector3 velocity;

        [SerializeField]
        private Vector3 acceleration;

        [SerializeField]
        private float drag;

        private float remainingTime;

        private void Start()
        {
            Activate();
        }

        private void Update()
        {
            // Lerp clamps its factor to 1, so drag * deltaTime of 1 or more zeroes the velocity.
            // With drag 5 at deltaTime 0.02, 10% of the velocity is removed this frame.
            velocity = Vector3.Lerp(velocity, Vector3.zero, drag * Time.deltaTime);
            velocity += acceleration * Time.deltaTime;
            transform.position += velocity * Time.deltaTime;
        }

        private IEnumerator Bounce()
        {
            // Kicks go on for bounceTime seconds, or until Deactivate sets remainingTime to zero.
            while (remainingTime > 0f)
            {
                // The first kick comes before any wait. With bounceTime 1 and period 0.3, kicks
                // land at remaining times 1, 0.7, 0.4 and 0.1, which is four kicks. A period of 0
                // never reduces the time, so the kicks repeat every frame until Deactivate.
                velocity += bounceForce;
                yield return new WaitForSeconds(bouncePeriod);
                remainingTime -= bouncePeriod;
            }

            Deactivate();
        }

        public void Activate()
        {
            remainingTime = bounceTime;
            StartCoroutine(Bounce());
        }

        public void Deactivate()
        {
            remainingTime = 0f;
        }

        public bool IsActive()
        {
            return remainingTime > 0f;
        }

        public Transform GetTransform()
        {
            return transform;
        }
    }
}
