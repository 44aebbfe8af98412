/*
 * Keeps a renderer's sorting order in step with a GraphBouncer. It resets to startingLayer on
 * Awake and at each launch, and at the apex it takes the world layer of the apex point plus
 * offset.
 */
using Assets.Scripts.Movement;
using Assets.Scripts.Utilities.WorldLayer;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    [RequireComponent(typeof(GraphBouncer))]
    public class BouncerLayerer : MonoBehaviour
    {
        [SerializeField]
        private Renderer targetRenderer;

        [SerializeField]
        private int startingLayer;

        [SerializeField]
        private int offset;

        private void Awake()
        {
            GraphBouncer bouncer = GetComponent<GraphBouncer>();
            bouncer.OnApex += OnApex;
            bouncer.OnLaunch += SetStartingLayer;
            SetStartingLayer();
        }

        private void SetStartingLayer()
        {
            targetRenderer.sortingOrder = startingLayer;
        }

        private void OnApex(ParabolaSolver parabolaSolver)
        {
            Vector2 apex = parabolaSolver.C;
            // Example: GetLayer returns 40 and offset is 2, so the order becomes 42 until the next
            // launch.
            int layer = WorldLayerer.GetLayer(apex);
            targetRenderer.sortingOrder = layer + offset;
        }
    }
}
