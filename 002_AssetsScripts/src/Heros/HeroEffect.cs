/*
 * Plays a pooled one-shot Spine effect over a hero avatar. It takes the avatar's sorting layer one
 * order higher so it draws in front, plays the animation named after the definition's position
 * when asked, hides itself when an animation completes, and calls onEvent on each Spine event.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Heros
{
    public class HeroEffect : MonoBehaviour
    {
        [SerializeField]
        private Renderer m_renderer;

        [SerializeField]
        private SkeletonAnimation m_skeleton;

        public void Activate(HeroAvatarDefinition definition, int avatarLayer, bool setPosition, Action onEvent = null)
        {
            m_renderer.sortingLayerName = definition.SpineSortingLayer; 
            m_renderer.sortingOrder = avatarLayer + 1;

            gameObject.SetActive(true);

            m_skeleton.Reset();

            if (setPosition)
            {
                m_skeleton.state.SetAnimation(0, definition.Position.ToString(), false);
            }

            m_skeleton.state.Complete += (state,  index, count )=>{
                gameObject.SetActive(false);
            };

            if (onEvent != null)
            {
                m_skeleton.state.Event += (state, index, e) =>
                {
                    onEvent();
                };
            }
        }

    }
}
