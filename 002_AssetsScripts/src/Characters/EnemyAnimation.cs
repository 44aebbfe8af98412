/*
 * Animates an enemy's Spine skeleton from a character display definition. SetCharacter loads the
 * skeleton and skin and builds the attack name, and Attack plays that animation once. Spawn and
 * Die run curve-driven coroutines for scale, alpha and tint. A Complete handler returns to the
 * looping idle after any non-idle animation. The shared idle flag controls this: EndAttack starts
 * the idle only while the flag is false, and Die sets it true so the idle never resumes and the
 * death event freezes playback. SetCharacter must run first, since EndAttack reads the
 * definition's animation prefix.
 */
using Assets.Scripts.Sets;
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Characters
{
    public class EnemyAnimation : MonoBehaviour
    {
        [SerializeField]
        [SpineAnimation(dataField = "skeletonAnimation")]
        private string idleName = "Idle";

        [SerializeField]
        private SkeletonAnimation skeletonAnimation;

        [SerializeField]
        [SpineAnimation(dataField = "skeletonAnimation")]
        private string attackName;

        /// <summary>
        /// Name of the Spine event that stops the skeleton's time scale while the enemy is dying.
        /// </summary>
        [SerializeField]
        private string deathEvent = "DEATH";

        [SerializeField]
        private AnimationCurve dieScale;

        [SerializeField]
        private AnimationCurve dieAlpha;

        [SerializeField]
        private AnimationCurve dieColorMultiplier;

        /// <summary>
        /// When true, DieSequence also scales R, G and B by dieColorMultiplier.
        /// </summary>
        [SerializeField]
        private bool colorize;

        [SerializeField]
        private AnimationCurve spawnScale;

        private CharacterDisplayDefinitionResource character;
        /// <summary>
        /// True while the idle loop plays or after Die. It stops EndAttack from replaying the idle.
        /// </summary>
        private bool idle;

        Vector2 normalScale;
        private float dieEnd;
        private float spawnEnd;

        private void Awake()
        {
            // The death sequence lasts until the later of the last scale key and the last alpha
            // key; the color curve is not counted. Example: scale ends at 0.5 and alpha at 0.8, so
            // dieEnd is 0.8. Each curve needs at least one key for these index reads.
            dieEnd = Mathf.Max(dieScale[dieScale.length - 1].time, dieAlpha[dieAlpha.length - 1].time);
            spawnEnd = spawnScale[spawnScale.length - 1].time;
        }

        private void OnEvent(Spine.AnimationState state, int trackIndex, Spine.Event evt)
        {
            // Die sets idle, so the death event raised by the animation Die plays freezes the pose
            // at that frame.
            if (idle && evt.Data.Name == deathEvent)
            {
                skeletonAnimation.state.TimeScale = 0f;
            }
        }

        public void SetCharacter(CharacterDisplayDefinitionResource definition)
        {
            character = definition;

            // The skeleton data is assigned before Reset, so the skeleton Reset rebuilds, the skin
            // and the handlers all use the new data.
            skeletonAnimation.skeletonDataAsset = definition.Skeleton.Load();
            Reset();
            skeletonAnimation.state.Event += OnEvent;

            if (!string.IsNullOrEmpty(definition.SkinName))
            {
                skeletonAnimation.skeleton.SetSkin(definition.SkinName);
            }

            // A null prefix becomes empty. Example: prefix Orc_ gives Orc_HIT.
            attackName = (character.AnimationPrefix ?? string.Empty) + "HIT";
        }

        /// <summary>
        /// Clears the animation, rebuilds the skeleton, starts the idle loop through EndAttack and
        /// hooks Complete so that each finished attack returns to idle.
        /// </summary>
        private void Reset()
        {
            skeletonAnimation.ClearAnimation();
            skeletonAnimation.Reset();

            idle = false;

            EndAttack();
            // Each finished animation calls EndAttack, which does nothing while idle is true.
            skeletonAnimation.state.Complete += (a, b, c) => EndAttack();
        }

        public void Attack()
        {
            skeletonAnimation.state.SetAnimation(0, attackName, false);
            idle = false;
        }

        public void Die()
        {
            // The attack animation is replayed with idle already true. Complete therefore does not
            // restore the idle, and the death event can freeze the pose.
            skeletonAnimation.state.SetAnimation(0, attackName, false);
            idle = true;

            StartCoroutine(DieSequence());
        }

        public void Spawn(Vector2 scale, bool skipAnimation)
        {
            transform.localScale = scale;
            normalScale = scale;
            // Undoes the freeze that OnEvent set during an earlier death.
            skeletonAnimation.state.TimeScale = 1f;

            if (!skipAnimation)
            {
                // Stops any running spawn or death sequence before the new spawn. With
                // skipAnimation nothing is stopped and only the scale is set.
                StopAllCoroutines();
                StartCoroutine(SpawnSequence());
            }

            //Reset some values that could change in death animation
            skeletonAnimation.Skeleton.A = 1f;
            skeletonAnimation.Skeleton.R = 1f;
            skeletonAnimation.Skeleton.G = 1f;
            skeletonAnimation.Skeleton.B = 1f;

            idle = false;
            EndAttack();
        }

        private IEnumerator DieSequence()
        {
            var time = 0f;
            while (time < dieEnd)
            {
                var scale = dieScale.Evaluate(time);
                // The curve value multiplies the spawn scale. Example: a value of 0.5 with a
                // normal scale of (2, 2) gives (1, 1).
                transform.localScale = scale * normalScale;

                var alpha = dieAlpha.Evaluate(time);
                skeletonAnimation.Skeleton.A = alpha;

                if (colorize)
                {
                    var colorMultiplier = dieColorMultiplier.Evaluate(time);
                    skeletonAnimation.Skeleton.R = colorMultiplier;
                    skeletonAnimation.Skeleton.G = colorMultiplier;
                    skeletonAnimation.Skeleton.B = colorMultiplier;
                }

                // Time advances by frame time, so the last frame can run slightly past dieEnd
                // before the object is hidden.
                time += Time.deltaTime;
                yield return 0;
            }

            gameObject.SetActive(false);
        }

        private IEnumerator SpawnSequence()
        {
            var time = 0f;

            while (time < spawnEnd)
            {
                var scale = spawnScale.Evaluate(time);
                transform.localScale = scale * normalScale;
                time += Time.deltaTime;
                yield return 0;
            }

            // Snaps to full scale, because the last evaluated frame can fall short of the curve's
            // end value.
            transform.localScale = normalScale;
        }

        private void EndAttack()
        {
            if (idle)
            {
                return;
            }

            // Concatenating a null prefix gives idleName alone.
            var newIdle = character.AnimationPrefix + idleName;

            skeletonAnimation.state.SetAnimation(0, newIdle, true);

            idle = true;
        }
    }
}
