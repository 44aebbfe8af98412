/*
 * Moves an object from a start point to an end point along bouncing arcs. Launch builds a
 * ParabolaBounce between start.y and end.y, advances it by startProgress and picks a randomized
 * end rotation. Each Update takes the height from the bounce and eases x toward the target. It
 * scales the object by its x progress, eases the rotation, and places and fades a shadow on the
 * bounce's current ground. When ParabolaBounce raises Completed, the component disables itself and
 * its per-frame motion stops. Apex events are forwarded to OnApex.
 */
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Extensions;
using System;
using UnityEngine;

namespace Assets.Scripts.Movement
{
    public class GraphBouncer : MonoBehaviour
    {
        [SerializeField]
        private int bounces;

        [SerializeField]
        private float heightDecay;

        [SerializeField]
        private float ySpeed;

        [SerializeField]
        private float xSpeed;

        [SerializeField]
        private float rotationSpeed;

        [SerializeField]
        private float rotationDistance;

        [SerializeField]
        private float rotationDistanceVariance;

        /// <summary>
        /// The empty default handlers let the events be raised without a null check, as OnLaunch is
        /// raised in Launch.
        /// </summary>
        public event Action<ParabolaSolver> OnApex = x => { };

        [SerializeField]
        private Transform rotateTarget;

        public event Action OnLaunch = () => { };

        #region Shadow
        [Header("Shadow"), SerializeField]
        private SpriteRenderer shadow;

        [SerializeField]
        private float shadowClose;

        [SerializeField]
        private float shadowFar;

        [SerializeField]
        private float alpha;
        #endregion

        private ParabolaBounce bouncer;

        private float xTarget;
        private float startX;

        private float endScale;

        private Vector2 end;

        float endRotation;

        public void Launch(Vector2 start, Vector2 end, float endScale, float startProgress, float initialHeight)
        {
            enabled = true;
            shadow.gameObject.SetActive(true);
            OnLaunch();

            startX = start.x;

            // Mathf.Sign returns 1 for 0, so equal x values also give a positive rotation. With
            // start.x 3 and end.x -2, direction is 1 and endRotation is rotationDistance plus or
            // minus the variance.
            float direction = Mathf.Sign(start.x - end.x);
            endRotation = rotationDistance * direction;
            endRotation += UnityEngine.Random.Range(-rotationDistanceVariance, rotationDistanceVariance);

            var startHeight = new Vector2(0f, start.y);
            // The heights are paired with x values of 0 and 10, so the parabola spans a fixed
            // range that does not depend on the real start and end x.
            var endHeight = new Vector2(10f, end.y);
            
            bouncer = new ParabolaBounce(startHeight, endHeight, bounces, initialHeight, heightDecay);
            bouncer.Completed += BounceComplete;
            // Adding a delegate copies the current invocation list, so handlers added to OnApex
            // after this Launch are not forwarded to this bouncer.
            bouncer.OnApex += OnApex;

            xTarget = end.x;

            // A startProgress of 0.5 adds 2.5 to the parabola before the first frame.
            float timeLimit = startProgress * 5f;
            bouncer.AddTime(timeLimit);

            this.end = end;
            this.endScale = endScale;
        }

        private void BounceComplete()
        {
            enabled = false;
        }

        private void Update()
        {
            float height = bouncer.AddTime(Time.deltaTime * ySpeed);
            // Each frame x moves the fraction xSpeed * deltaTime of the remaining gap. It
            // approaches xTarget gradually, apart from the parabola's completion.
            float x = Mathf.Lerp(transform.position.x, xTarget, Time.deltaTime * xSpeed);
            var outPos = new Vector2(x, height);

            transform.position = outPos;

            // The progress is x mapped from the startX to end.x range onto 0 to 1. It drives the
            // scale from 1 toward endScale.
            float scaleProgress = transform.position.x.Map(startX, end.x, 0f, 1f);
            float scale = Mathf.Lerp(1f, endScale, scaleProgress);
            transform.localScale = Vector3.one * scale;

            float angle = Mathf.LerpAngle(rotateTarget.eulerAngles.z, endRotation, Time.deltaTime * rotationSpeed);
            rotateTarget.eulerAngles = new Vector3(0f, 0f, angle);

            #region Shadow
            float scaledFar = shadowClose * scale;
            float scaledClose = shadowFar * scale;

            float ground = bouncer.CurrentGround();
            float distanceFromGround = height - ground;
            // Clamp takes scaledClose as the lower bound and scaledFar as the upper bound. The Map
            // call then pairs scaledFar with alpha and scaledClose with 0 to give the shadow's
            // opacity.
            float distance = Mathf.Clamp(-distanceFromGround, scaledClose, scaledFar);
            float opacity = distance.Map(scaledFar, scaledClose, alpha, 0f);
            shadow.color = new Color(1f, 1f, 1f, opacity);

            // The shadow follows the object's x but stays at the current ground plus scaledFar.
            shadow.transform.position = new Vector3(outPos.x, ground + scaledFar, 0f);
            #endregion
        }
    }
}
