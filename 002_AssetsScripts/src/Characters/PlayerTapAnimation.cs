/*
 * Plays the player's tap attacks from the current attack batch and returns to its looping idle
 * after each attack. Attack advances a shared counter through the batch's names, starting at index
 * 0 or 2 when coming from idle, and reports the index through onAttack. A Complete handler added
 * at game start calls EndAttack. SetBatch must be called before Attack, Reset or any completion,
 * since each of these reads the batch.
 */
using Spine.Unity;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Characters
{
    public class PlayerTapAnimation : MonoBehaviour
    {
        [SerializeField]
        private SkeletonAnimation skeletonAnimation;

        [SpineAnimation(dataField = "skeletonAnimation")]
        [SerializeField]
        private string[] m_blacklistedAnimations;

        [SerializeField]
        private AttackEvent onAttack;

        private int currentAttack;
        private bool idle;

        private PlayerAttackBatch attackBatch;

        private void Start()
        {
            GameManager.OnGameStart += GameStart;
        }

        private void GameStart()
        {
            skeletonAnimation.state.Complete += (a, b, c) => EndAttack();
        }

        public void SetBatch(PlayerAttackBatch batch)
        {
            attackBatch = batch;
        }

        public void Reset()
        {
            idle = true;
            skeletonAnimation.state.SetAnimation(0, attackBatch.IdleName, true);
        }

        public void AnimateAction(string anim)
        {
            skeletonAnimation.state.SetAnimation(0, anim, false);
            idle = false;
        }

        public void Attack()
        {
            // Taps are ignored while a listed animation is the current one.
            if (m_blacklistedAnimations.Contains(skeletonAnimation.AnimationName))
            {
                return;
            }

            if (idle)
            {
                // Range(0, 10) returns 0 to 9, so chains start at index 0 or index 2 with equal
                // odds.
                currentAttack = UnityEngine.Random.Range(0, 10) < 5 ? 0 : 2;
            }

            // Example: with three names and a counter of 2, this plays names[2] and reports 2. The
            // next tap plays names[0] and reports 3.
            var attack = attackBatch.AttackNames[currentAttack % attackBatch.AttackNames.Length];
            skeletonAnimation.state.SetAnimation(0, attack, false);

            onAttack.Invoke(currentAttack++);

            idle = false;
        }

        private void EndAttack()
        {
            if (idle)
            {
                return;
            }

            // If starting the idle throws, the error is logged and idle stays false, so the next
            // completion tries again.
            try
            {
                var newIdle = attackBatch.IdleName;

                skeletonAnimation.state.SetAnimation(0, newIdle, true);

                idle = true;
            }
            catch (Exception ex)
            {
                Debug.LogError("Unable to end attack");
                Debug.LogException(ex);
                return;
            }
        }
    }
}
