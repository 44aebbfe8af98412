/*
 * Plays the decimate animation when the configured ability is used. When that animation raises its
 * SFX event, it shows the enemy overlay.
 */
using Assets.Scripts.Abilities;
using Dorlezo.PlayerAbilities;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Assets.Scripts.Characters
{
    public class PlayerDecimateAnimation : MonoBehaviour
    {
        [SerializeField]
        private AbilityDefinition definition;

        [SerializeField]
        private SkeletonAnimation enemyOverlay;

        [SerializeField]
        private PlayerTapAnimation tapAnimation;

        [SerializeField]
        [SpineAnimation]
        private string decimateAnimation;

        private SkeletonAnimation player;

        private System.Action<IAbilityDefinition> onAbilityUsed;

        private void Start()
        {
            // The skeleton is read from this object in Start, so Animate needs Start to have run.
            player = GetComponent<SkeletonAnimation>();

            // Kept in a field so OnDestroy can remove it; it reacts only to this component's
            // definition.
            AbilityManager.m_ability_used.Event += onAbilityUsed = (def) =>
            {
                if ((AbilityDefinition)def == definition)
                {
                    Animate();
                }
            };
        }

        private void OnDestroy()
        {
            AbilityManager.m_ability_used.Event -= onAbilityUsed;
        }

        /// <summary>
        /// The event handler is added on each use and removed at the first SFX event.
        /// </summary>
        private void Animate()
        {
            tapAnimation.AnimateAction(decimateAnimation);
            player.state.Event += AnimationEvent;
        }

        private void AnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event evt)
        {
            // Other events pass through, and the handler stays attached until an event named SFX
            // arrives. That event activates and restarts the overlay.
            if (evt.Data.Name == "SFX")
            {
                enemyOverlay.gameObject.SetActive(true);
                enemyOverlay.Reset();
                player.state.Event -= AnimationEvent;
            }
        }
    }
}
