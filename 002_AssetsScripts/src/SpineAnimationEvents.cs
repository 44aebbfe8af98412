/*
 * Turns Spine animation-state start, end and complete callbacks into inspector UnityEvents,
 * limited to one animation when m_animation is set. Start hooks the state and fires onStart once
 * for whatever is playing, and each skeleton reset fires onReset and hooks again.
 */
using System;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

public class SpineAnimationEvents : MonoBehaviour
{
    [SerializeField]
    private SkeletonAnimation m_skeleton;
    [SpineAnimation("", "m_skeleton")]
    [SerializeField] private String m_animation;
    [SerializeField]
    private UnityEvent onReset,
        onStart,
        onEnd,
        onComplete;

    private void Start()
    {
        m_skeleton.OnReset += OnReset;
        hook();
        invokeOnMatch(m_skeleton.state, onStart, "START");
    }

    private void hook()
    {
        // Each call adds a new set of lambdas, so this must run once per state object.
        m_skeleton.state.End += (state, index) => invokeOnMatch(state, onEnd, "END");
        m_skeleton.state.Start += (state, index) => invokeOnMatch(state, onStart, "START");
        m_skeleton.state.Complete += (state, index, count) => invokeOnMatch(state, onComplete, "COMPLETE");
    }

    /// <summary>
    /// Hooks again so the handlers are attached to the state the skeleton holds after the reset.
    /// </summary>
    private void OnReset(SkeletonRenderer skeleton_renderer)
    {
        if (onReset != null)
            onReset.Invoke();

        hook();
    }

    private void invokeOnMatch(Spine.AnimationState state, UnityEvent invokee, string stateChange)
    {
        // An empty animation name matches every state; otherwise the state's text must equal it
        // exactly.
        if (!String.IsNullOrEmpty(m_animation) && state.ToString() != m_animation)
            return;

        if (invokee != null)
            invokee.Invoke();
    }
}
