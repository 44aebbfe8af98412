/*
 * Spawns pooled collectables that carry an amount of a generic type T. Each one either bounces to
 * a random point on a ground polygon or goes straight to collection, and it is then handed the
 * amount and a display target to lerp to. Large amounts are split over several coins by a
 * coroutine that drops one coin every splitPeriod, and the first coin carries the remainder.
 * Subclasses supply the arithmetic on T through Split, Add and Compare. Start builds the ground
 * polygon, so it must run before any drop that is not instant.
 */
using Dorlezo.GameMath;
using Dorlezo.Util;
using UnityEngine;
using System.Collections;
using System;
using Dorlezo.Player;
using NordeVex.Encryption;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilities.Geometry;
using Assets.Scripts.Movement;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Extensions;

namespace Assets.Scripts.Effects
{
    /// <summary>
    /// CollectableDropper is a pool for dropping collectables that then lerp
    /// into the main gold display.
    /// </summary>
    public abstract class CollectableDropper<T> : MonoBehaviour, IDropper<T>
    {
        //For dropping gold, this could be the time to drop each new coin.
        [SerializeField]
        private float splitPeriod;

        //Number of coins to lerp to drop over.
        [SerializeField]
        private int defaultDropAmount;

        /// <summary>
        /// Launch height for ordinary drops; DropFromHeight takes its height as an argument
        /// instead.
        /// </summary>
        [SerializeField]
        private float initialHeight = 3.5f;

        /// <summary>
        /// Default drop origin when no position is given; DropFromHeight always launches from here.
        /// </summary>
        [SerializeField]
        private Transform dropPosition;
        //Position to lerp to in the display
        [SerializeField]
        private Transform lerpTarget;
        
        /// <summary>
        /// Coins come from this pool; Start wires up the ones it already holds and any it creates
        /// later.
        /// </summary>
        [SerializeField]
        private ObjectPool pool;
        [SerializeField]
        private CollectEvent onCollect;
        [SerializeField]
        private CollectEvent onClick;
        
        /// <summary>
        /// Each child carries a CanvasMount, and their positions, in child order, outline the
        /// polygon that coins land in.
        /// </summary>
        [SerializeField]
        private Transform groundPolygonPoints;

        /// <summary>
        /// A coin's end scale is set by where its landing y lies relative to these two mounts and
        /// the scale given for each.
        /// </summary>
        [Header("Scaling")]
        [SerializeField]
        private CanvasMount topMount;
        [SerializeField]
        private CanvasMount bottomMount;
        [SerializeField]
        private float topScale;
        [SerializeField]
        private float bottomScale;

        private RandomInPolygon groundPolygon;

        /// <summary>
        /// Splits amount into over parts: returns the share per coin and puts what is left in
        /// remainder.
        /// </summary>
        protected abstract T Split(T amount, int over, out T remainder);
        protected abstract T Add(T a, T b);
        /// <summary>
        /// Returns a negative number, zero or a positive number when val is less than, equal to or
        /// greater than i.
        /// </summary>
        protected abstract int Compare(T val, int i);

        protected virtual void Awake()
        {
            // Subscribes to the static prestige event, whose handler only stops coroutines.
            PlayerManager.OnPrestige.Event += Prestige;
        }

        private void Prestige()
        {
            // Stops any SpitGold still running, so its remaining coins and its callback never
            // happen.
            StopAllCoroutines();
        }

        /// <summary>
        /// Returns the time took for all the gold to drop.
        /// Given that all gold is a multiple of drop period.
        /// </summary>
        public float DropTime
        {
            get
            {
                return splitPeriod * defaultDropAmount;
            }
        }

        protected virtual void Start()
        {
            // Objects created before the OnCreate subscription are set up here; later ones are set
            // up through OnCreate.
            foreach (var obj in pool.Objects)
            {
                SetupCollectable(obj);
            }

            pool.OnCreate += SetupCollectable;

            // The polygon is 2D: each mount position is cast to Vector2, which drops z.
            var canvasMountPoints = 
                from child in groundPolygonPoints.Cast<Transform>()
                select child.GetComponent<CanvasMount>().Position;

            var points =
                from point in canvasMountPoints
                select (Vector2)point;

            groundPolygon = new RandomInPolygon(points.ToList());

            // Draws each triangle's edges in red for ten seconds as a debug view in the editor.
            foreach (var triangle in groundPolygon.Triangles)
            {
                Debug.DrawLine(
                    triangle.Points[0], 
                    triangle.Points[1], 
                    Color.red, 
                    10f);

                Debug.DrawLine(
                    triangle.Points[1],
                    triangle.Points[2],
                    Color.red,
                    10f);

                Debug.DrawLine(
                    triangle.Points[2],
                    triangle.Points[0],
                    Color.red,
                    10f);
            }
        }

        private void SetupCollectable(GameObject obj)
        {
            var cc = 
                obj.GetComponent<Utilities.Collectables.LerpingCollectable<T>>();

            // Forwards the coin's collect and click events, each carrying a Vector3, to this
            // dropper's serialized events.
            cc.OnCollect += onCollect.Invoke;
            cc.OnClick += onClick.Invoke;
        }

        public void DropMulti(T amount, string itemID,
            string itemType, System.Action callback = null)
        {
            Drop(amount, dropPosition.position, false, 
                defaultDropAmount, itemID, itemType, callback);
        }

        public void DropMulti(T amount, bool instant_collect, string itemID, 
            string itemType, System.Action callback = null)
        {
            Drop(amount, dropPosition.position, 
                instant_collect, defaultDropAmount, 
                itemID, itemType, callback);
        }

        public void DropMulti(T amount, Vector3 dropFrom, 
            bool instantCollect, string itemID,
            string itemType, System.Action callback = null)
        {
            Drop(amount, dropFrom, instantCollect, 
                defaultDropAmount, itemID, itemType, callback);
        }

        public void Drop(T amount, int coinCount, string itemID,
            string itemType, System.Action callback = null)
        {
            Drop(amount, dropPosition.position, false, 
                coinCount, itemID, itemType, callback);
        }

        public void Drop(T amount, int item_count, bool instant_collect, 
            string itemID, string itemType,
            System.Action callback = null)
        {
            Drop(amount, dropPosition.position, 
                instant_collect, item_count, itemID, itemType, callback);
        }

        public void Drop(T amount, Vector3 position, bool instantCollect, 
            int drop_count, string itemID,
            string itemType, System.Action callback = null)
        {
            //If the amount is smaller than the number of drops, just drop it all.
            int cmp = Compare(amount, drop_count);
            // An amount smaller than the coin count goes out as one coin. For example, 3 over 10
            // coins gives a single coin worth 3, and the callback runs at once; 10 over 10 coins
            // takes the split path.
            if (cmp < 0)
            {
                Drop(amount, position, instantCollect, itemID, itemType);
                if (callback != null)
                    callback();

                return;
            }

            //Otherwise drop a few coins.
            StartCoroutine(SpitGold(amount, position, instantCollect, 
                drop_count, itemID, itemType, callback));
        }

        /// <summary>
        /// Drop a number of coins over period.
        /// </summary>
        private IEnumerator SpitGold(T gold, Vector3 position, bool instantCollect, 
            int drop_count, string itemID, string itemType, System.Action callback = null)
        {
            //Figure out how much each coin will be worth
            T remainder;
            T value_per_coin = Split(gold, drop_count, out remainder);
            // The first coin carries the remainder: if Split gives 3 with remainder 1 for 10 over
            // 3 coins, the coins are worth 4, 3 and 3.
            T firstDrop = Add(value_per_coin, remainder);

            //The first coin will be worth the remainder on top.
            Drop(firstDrop, position, instantCollect, itemID, itemType);

            //For all other coins, drop after waiting.
            for (int i = 1; i < drop_count; ++i)
            {
                // The first coin drops at once, so drop_count coins take drop_count minus 1 waits
                // of splitPeriod.
                yield return new WaitForSeconds(splitPeriod);
                Drop(value_per_coin, position, instantCollect, itemID, itemType);
            }

            //Invoke callback
            if (callback != null) callback();
        }

        /// <summary>
        /// Drops the specified coins at a certain vector
        /// </summary>
        /// <param name="amount">The amount to payout</param>
        /// <param name="position">Position.</param>
        public void Drop(T amount, Vector3 position, bool instantCollect, 
            string itemID, string itemType)
        {
            //Get a coin from the pool
            var lerpingCoin = 
                pool.getObject().GetComponent<Utilities.Collectables.LerpingCollectable<T>>();

            //Setup coin position
            lerpingCoin.transform.position = position;
            lerpingCoin.gameObject.SetActive(true);

            //Lerp!
            if (instantCollect)
            {
                // Instant collection skips the bounce and sends the coin straight toward the
                // display target.
                lerpingCoin.DropAndCollect(amount, lerpTarget.position, itemType, itemID);
            }
            else
            {
                // Otherwise the coin's GraphBouncer launches it toward a random ground point
                // before the coin is given its amount and target.
                Launch(lerpingCoin, amount, position, itemID, itemType);
            }
        }

        public void DropFromHeight(T amount, float height,
            string itemID, string itemType)
        {
            //Get a coin from the pool
            var lerpingCoin = pool.getObject().GetComponent<Utilities.Collectables.LerpingCollectable<T>>();

            lerpingCoin.gameObject.SetActive(true);

            // Works like Launch, except that it always starts from dropPosition, uses the given
            // height and passes 0.5 instead of 0 as the fourth argument.
            var bouncer = lerpingCoin.GetComponent<GraphBouncer>();

            var endPosition = groundPolygon.RandomPoint();
            float endScale = CalculateEndScale(endPosition);

            bouncer.Launch(dropPosition.position, endPosition, endScale,
                0.5f, height);

            lerpingCoin.Drop(amount, lerpTarget.position, itemType, itemID);
        }

        private void Launch(Utilities.Collectables.LerpingCollectable<T> cc, T amount, 
            Vector3 position, string itemID, string itemType)
        {
            var bouncer = cc.GetComponent<GraphBouncer>();

            var endPosition = groundPolygon.RandomPoint();
            float endScale = CalculateEndScale(endPosition);

            // The coin lands at a random point inside the ground polygon, with a scale taken from
            // where it lands.
            bouncer.Launch(position, endPosition, endScale, 0f, initialHeight);

            cc.Drop(amount, lerpTarget.position, itemType, itemID);
        }

        private float CalculateEndScale(Vector2 endPosition)
        {
            // The end scale depends only on the landing y, measured against the y positions of the
            // top and bottom mounts.
            return endPosition.y.Map(
                topMount.Position.y,
                bottomMount.Position.y,
                topScale, bottomScale);
        }
    }
}
