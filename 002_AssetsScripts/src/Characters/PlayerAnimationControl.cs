/*
 * Switches the player's Spine animation between normal and rage modes as a rage ability turns on
 * and off. At game start it caches the tap animation and skeleton, selects the normal attack batch
 * and subscribes to the ability's activate and deactivate events. Activation plays the rage intro,
 * swaps to rage attacks, raises onRageStart and shows the aura. Deactivation plays the outro,
 * swaps back and hides the aura. When the outro finishes, it returns to idle, rebuilds the
 * skeleton with shop items and raises onRageEnd.
 */
using Assets.Scripts.Abilities;
using Assets.Scripts.Management;
using Assets.Scripts.UI.PlayerShop;
using Dorlezo.Management;
using Dorlezo.PlayerAbilities;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Characters
{
    [RequireComponent(typeof(SkeletonAnimation))]
    public class PlayerAnimationControl : MonoBehaviour
    {
        [SerializeField]
        private AbilityDefinition ability;

        [SerializeField]
        private PlayerAttackBatch normalAttacks;

        [SerializeField]
        private PlayerAttackBatch rageAttacks;

        [SerializeField]
        private SkeletonAnimation rageAura;

        [SerializeField]
        private BoneFollower bone;

        [SerializeField]
        [SpineAnimation]
        private string rageStart;

        [SerializeField]
        [SpineAnimation]
        private string rageEnd;

        [SerializeField]
        private UnityEvent onRageStart;

        [SerializeField]
        private UnityEvent onRageEnd;

        private PlayerTapAnimation tapAnimation;
        private SkeletonAnimation animation;
        private bool updateBone;

        private void Awake()
        {
            GameManager.OnGameStart += GameStart;
        }

        /// <summary>
        /// Resetting the skeleton to its setup pose drops the applied shop items, so they are
        /// applied again. The bone follower is refreshed once the state raises End.
        /// </summary>
        private void ResetFix()
        {
            animation.ResetSkeleton();
            PlayerShop.ApplyToSkeleton(animation);
            animation.state.End += ResetApply;
        }

        private void ResetApply(Spine.AnimationState state, int trackIndex)
        {
            animation.state.End -= ResetApply;
            bone.DoUpdate();
        }

        private void GameStart()
        {
            // Components are fetched at game start, not in Awake, and every handler below relies
            // on them.
            tapAnimation = GetComponent<PlayerTapAnimation>();
            animation = GetComponent<SkeletonAnimation>();

            tapAnimation.SetBatch(normalAttacks);

            AbilityManager manager = ManagerPack.GetManager<AbilityManager>();
            PlayerAbility playerAbility = manager.GetAbility(ability);

            playerAbility.OnActivate.Event += RageTriggered;
            playerAbility.OnDeActivate.Event += RageEnded;
        }

        private void RageEnded()
        {
            animation.state.SetAnimation(0, rageEnd, false);
            // RageComplete removes itself, so it runs only for the next Complete after the outro
            // starts.
            animation.state.Complete += RageComplete;
            // The batch is switched back before the outro finishes, so tapAnimation.Reset in
            // RageComplete loops the normal batch's idle.
            tapAnimation.SetBatch(normalAttacks);
            rageAura.gameObject.SetActive(false);
        }

        private void RageComplete(Spine.AnimationState state, int trackIndex, int loopCount)
        {
            animation.state.Complete -= RageComplete;
            tapAnimation.Reset();
            ResetFix();
            onRageEnd.Invoke();
        }

        private void RageTriggered()
        {
            animation.state.SetAnimation(0, rageStart, false);
            tapAnimation.SetBatch(rageAttacks);
            onRageStart.Invoke();
            rageAura.gameObject.SetActive(true);
            // Reset restarts the aura skeleton each time rage begins.
            rageAura.Reset();
        }
    }
}
