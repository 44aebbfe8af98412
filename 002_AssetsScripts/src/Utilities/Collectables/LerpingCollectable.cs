/*
 * Moves a dropped pickup along a quadratic Bezier curve to a target point, then hands the payout
 * to the subtype's Collect. Drop waits autoPickupTimer before flying, and DropAndCollect flies at
 * once. collectOnClick shows a floating amount text, disables the button and then flies, while
 * collectOnClose pays out at once with no flight. Drop or DropAndCollect must run before any
 * flight, since they set the amount, target, item type and ID.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Utilities.Collectables
{
    [RequireComponent(typeof(SpriteButton))]
    public abstract class LerpingCollectable<T> : ICollectable
    {
        [SerializeField]
        private float autoPickupTimer;

        [SerializeField]
        private float lerpTime;

        [SerializeField]
        private float controlRadius;

        [SerializeField]
        private float dropForce;

        [SerializeField]
        private SpriteRenderer image;

        [SerializeField]
        private Color m_text_color;

        [SerializeField]
        private float fontMoveSpeed = 1;

        [SerializeField]
        private UnityEvent onCollect;

        private Vector3 target;

        private SpriteButton m_button;

        private Vector3 m_screen_half;

        /// <summary>
        /// Both events start with an empty handler, so raising them needs no null check.
        /// </summary>
        public event Action<Vector3> OnCollect = v => { };
        public event Action<Vector3> OnClick = v => { };

        protected string ItemID { get; private set; }

        protected string ItemType { get; private set; }

        protected T amount;

        protected abstract string getDisplayAmount();

        protected override void Awake()
        {
            base.Awake();
            m_button = GetComponent<SpriteButton>();
            // Half the screen size, taken once here, moves screen points to an origin at the
            // screen centre; on 1920×1080, the point (960, 540) becomes (0, 0).
            m_screen_half = new Vector3(Screen.width, Screen.height) / 2;
        }

        public override void setup()
        {
            base.setup();
            m_button.enabled = true;
        }

        public void Drop(T amount, Vector3 target, string itemType, string itemID)
        {
            this.amount = amount;
            this.target = target;
            ItemType = itemType;
            ItemID = itemID;
            StartCoroutine(AutoPickupTimer());
        }

        public void DropAndCollect(T amount, Vector3 target, string itemType, string itemID)
        {
            this.amount = amount;
            this.target = target;
            ItemType = itemType;
            ItemID = itemID;
            OnCollect(transform.position);
            onCollect.Invoke();
            StartCoroutine(AnimateCollection());
        }

        private IEnumerator AutoPickupTimer()
        {
            yield return new WaitForSeconds(autoPickupTimer);
            onCollect.Invoke();
            StartCoroutine(AnimateCollection());
        }

        public override void collectOnClick()
        {
            ObjectPool pool = PoolManager<string>.getPool("Collectable Fonts");
            FontObjectController fontObjectController =
                pool.getObject().GetComponent<FontObjectController>();
            // The text starts at a random height of up to half a world unit above the pickup.
            fontObjectController.setText(getDisplayAmount(), m_text_color,
                Camera.main.WorldToScreenPoint((Vector2)transform.position + Vector2.up * UnityEngine.Random.Range(0, 0.5f)) - m_screen_half,
                Vector3.up, fontMoveSpeed, 1f);
            fontObjectController.gameObject.SetActive(true);
            m_button.enabled = false;
            OnCollect(transform.position);
            onCollect.Invoke();
            OnClick(transform.position);
            // Cancels a pending auto-pickup or a flight already under way, so only one flight
            // runs.
            StopAllCoroutines();
            StartCoroutine(AnimateCollection());
        }

        public override void collectOnClose()
        {
            Collect();
        }

        protected abstract void Collect();

        private IEnumerator AnimateCollection()
        {
            float time = 0f;
            Vector3 start = transform.position;
            Vector3 offset = UnityEngine.Random.insideUnitCircle * controlRadius;
            // When the offset's x has the same sign as the direction from start to target, it is
            // negated, so the control point sits on the start's side of the target in x.
            if (GameMath.Sign(target.x - start.x) == GameMath.Sign(offset.x))
            {
                offset.x *= -1;
            }
            Vector3 control = target + offset;

            while (time < lerpTime)
            {
                time += Time.deltaTime;
                float bezier = time / lerpTime;
                // Uses t = time / lerpTime; at t = 0.5 the point is 0.25·start + 0.5·control +
                // 0.25·target. Time is scaled deltaTime, so a timeScale of zero halts the flight.
                Vector3 curvePositon = (1 - bezier) * (1 - bezier) * start + 2 * bezier * (1 - bezier) * control + bezier * bezier * target;
                transform.position = curvePositon;
                yield return 0;
            }
            Collect();
        }
    }
}
