/*
 * Gives an object a random uniform scale and a random local offset in the XY plane.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Effects
{
    public class RandomOffset : MonoBehaviour
    {
        [SerializeField]
        private float positionMin;
        [SerializeField]
        private float positionMax;
        [SerializeField]
        private float scaleMin;
        [SerializeField]
        private float scaleMax;

        public void Randomize()
        {
            transform.localScale = Vector3.one * UnityEngine.Random.Range(scaleMin, scaleMax);
            // A random direction times a random distance between positionMin and positionMax, with
            // z set to 0.
            transform.localPosition = UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(positionMin, positionMax);
        }
    }
}
