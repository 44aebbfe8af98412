/*
 * Moves a Spine clone character through a clone session driven by static CloneManager events.
 * CloneStart mounts it at startMount, shows it and plays the intro. Each set after the first moves
 * it to a random active mount point. Clone-source player damage plays the next attack. CloneEnd
 * plays the outro and hides the object when an animation completes. The attack counter, set number
 * and previous mount are reset at clone start, and the attack counter also restarts at every set.
 */
using System;
using Dorlezo.Player;
using Dorlezo.Util;
using Dorlezo.Managers;
using Spine.Unity;
using Spine;
using UnityEngine;
using Dorlezo;

namespace Assets.Scripts.Characters
{
    [RequireComponent(typeof(SkeletonAnimation))]
    public class CloneAnimation : MonoBehaviour
    {
        [SerializeField]
        [SpineAnimation]
        private string[] attacks;

        [SerializeField]
        [SpineAnimation]
        private string startSet;

        [SerializeField]
        [SpineAnimation]
        private string endSet;

        [SerializeField]
        [SpineAnimation]
        private string startClone;

        [SerializeField]
        [SpineAnimation]
        private string endClone;

        [SerializeField]
        private int startingAttack;

        [SerializeField]
        private Transform startMount;

        [SerializeField]
        private Transform[] mountPoints;

        [SerializeField]
        private AttackEvent onAttack;

        private SkeletonAnimation anim;
        /// <summary>
        /// Running attack counter. Its value modulo the length of attacks picks the animation to
        /// play.
        /// </summary>
        private int attack;
        private int setNumber;
        private int previousMount;

        private void Awake()
        {
            // Subscribing in Awake matters because Start deactivates the object. Handlers on
            // static events still reach it while it is inactive, and CloneStart reactivates it.
            CloneManager.OnCloneEnd.Event += CloneEnd;
            CloneManager.OnCloneStart.Event += CloneStart;
            CloneManager.OnSetStart.Event += OnSetStart;
            CloneManager.OnSetEnd.Event += OnSetEnd;
            EnemyManager.m_player_damage.Event += OnPlayerDamage;

            anim = GetComponent<SkeletonAnimation>();

            transform.localPosition = Vector3.zero;
        }

        private void Start()
        {
            gameObject.SetActive(false);
        }

        private void OnSetEnd()
        {
            anim.state.SetAnimation(0, endSet, false);
        }

        private void OnSetStart()
        {
            attack = startingAttack;

            // The first set of a clone keeps the start mount. The post-increment counts this set
            // either way.
            if (setNumber++ == 0)
            {
                return;
            }

            var mountPoint = previousMount;

            // Rerolls until the index differs from the previous mount and that mount is active in
            // the hierarchy. Example: with previous mount 2 and four mounts, a roll of 2 or of an
            // inactive mount is rejected. previousMount is 0 after CloneStart, so the second set
            // also avoids mount 0.
            while (mountPoint == previousMount || !mountPoints[mountPoint].gameObject.activeInHierarchy)
            {
                mountPoint = UnityEngine.Random.Range(0, mountPoints.Length);
            }

            transform.SetParent(mountPoints[mountPoint], false);
            previousMount = mountPoint;
            anim.state.SetAnimation(0, startSet, false);
        }

        private void OnPlayerDamage(DamageSource damageSource)
        {
            if (damageSource == DamageSource.CLONE)
            {
                Attack();
            }
        }

        private void CloneStart()
        {
            attack = startingAttack;
            setNumber = 0;
            previousMount = 0;

            transform.localPosition = Vector3.zero;
            transform.SetParent(startMount, false);

            gameObject.SetActive(true);

            anim.state.SetAnimation(0, startClone, false);
        }

        private void CloneEnd()
        {
            anim.state.SetAnimation(0, endClone, false);
            // CloneEnded detaches itself, so only the next Complete raised by the state hides the
            // object.
            anim.state.Complete += CloneEnded;
        }

        private void CloneEnded(Spine.AnimationState state, int trackIndex, int loopCount)
        {
            anim.state.Complete -= CloneEnded;
            gameObject.SetActive(false);
        }

        private void Attack()
        {
            // Listeners get the counter before it advances. Example: startingAttack 1 with three
            // attacks plays indices 1, 2, 0, 1 and reports 1, 2, 3, 4.
            onAttack.Invoke(attack);

            var attackID = attack % attacks.Length;

            anim.state.SetAnimation(0, attacks[attackID], false);

            attack++;
        }
    }
}
