/*
 * Flies a chest graphic from a start point to an end point when ChestManager reports a dropped
 * chest. ChestPickup loads the chest's skeleton, finds both positions, builds a parabola over a
 * progress value from 0 to 1 and places the object at the start. Update then moves x toward the
 * end, takes y from the parabola and the scale from a curve. It hides the object once progress
 * passes 1.
 */
using Assets.Scripts.Utilities;
using Dorlezo.Chests;
using Spine.Unity;
using UnityEngine;

namespace Assets.Scripts.Chests
{
    public class ChestCollector : MonoBehaviour
    {
        [SerializeField]
        private SkeletonAnimation anim;

        [SerializeField]
        private Transform start;
        [SerializeField]
        private Transform end;

        [SerializeField]
        private float height;

        /// <summary>
        /// x sets how fast x closes on the end each frame. y sets progress per second, so the
        /// flight takes 1/y seconds; for example, 2 gives 0.5 s.
        /// </summary>
        [SerializeField]
        private Vector2 speed;

        [SerializeField]
        private AnimationCurve scaleOverTime;

        private ParabolaSolver solver;
        private float time;

        private Vector2 startPosition;
        private Vector2 endPosition;

        private void Awake()
        {
            // The object hides itself after subscribing, and the drop event reactivates it.
            ChestManager.OnChestDropped.Event += ChestPickup;
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            ChestManager.OnChestDropped.Event -= ChestPickup;
        }

        private void ChestPickup(IChestDefinition chestDefinition)
        {
            var definition = (ChestDefinition)chestDefinition;
            gameObject.SetActive(true);
            SetSkeletonData(definition.Skeleton);

            startPosition = GetPosition(start);
            endPosition = GetPosition(end);

            //Initialize location
            var startPoint = new Vector2(0, startPosition.y);

            //Max point
            var peakPoint = new Vector2(0.5f, height);

            //End point
            var endPoint = new Vector2(1, endPosition.y);

            // The parabola is defined over progress, not x, through (0, start y), (0.5, height)
            // and (1, end y). height is an absolute y, not an offset.
            solver = new ParabolaSolver(startPoint, peakPoint, endPoint);

            time = 0f;
            transform.position = startPosition;

            // Called directly so the object is placed and scaled in the same frame it appears.
            Update();
        }

        private Vector2 GetPosition(Transform t)
        {
            // A CanvasMount supplies its own Position, which is used instead of the transform
            // position.
            var canvasMount = t.GetComponent<CanvasMount>();

            if (canvasMount != null)
            {
                return canvasMount.Position;
            }
            else
            {
                return t.position;
            }
        }

        private void SetSkeletonData(ChestSkeleton data)
        {
            anim.skeletonDataAsset = data.Asset;
            // Reset rebuilds the skeleton from the new asset before the skin and the idle loop are
            // applied to it.
            anim.Reset();
            anim.Skeleton.SetSkin(data.SkeletonSkin);
            anim.state.SetAnimation(0, data.IdleAnimation, true);
        }

        private void Update()
        {
            // Lerp clamps its factor to 1, so x covers a fixed share of the remaining distance
            // each frame. Example: speed.x 5 at 0.02 s moves 10% closer.
            var x = Mathf.Lerp(transform.position.x, endPosition.x, Time.deltaTime * speed.x);

            time += Time.deltaTime * speed.y;

            var yAdjust = solver.Evaluate(time);

            transform.position = new Vector3(x, yAdjust, 0f);

            var scale = scaleOverTime.Evaluate(time);
            transform.localScale = Vector3.one * scale;

            // The object hides after the frame in which progress passes 1, so its last position
            // may be slightly past the end of the parabola.
            if (time > 1f)
            {
                End();
            }
        }

        private void End()
        {
            gameObject.SetActive(false);
        }
    }
}
