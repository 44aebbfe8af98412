/*
 * Animates a card's scale and CanvasGroup alpha from two curves, playing them forward to reveal
 * and backward to hide. Starting either animation stops the other, and SetStartState and
 * SetEndState set the pose without animating.
 */
using System.Collections;
using UnityEngine;
using Assets.Scripts.Utilities;

namespace Assets.Scripts.Effects.CardEffects
{
    [RequireComponent(typeof(CanvasGroup))]
    public class CardRevealer : MonoBehaviour
    {
        [SerializeField]
        private AnimationCurve scaleCurve, alphaCurve;

        private CanvasGroup group;

        public float MaxTime
        {
            get
            {
                // The animation's length is the larger End value of the two curves.
                return Mathf.Max(scaleCurve.End(), alphaCurve.End());
            }
        }

        private void Awake()
        {
            group = GetComponent<CanvasGroup>();
        }

        public void Reveal()
        {
            StopAllCoroutines();
            StartCoroutine(RevealAnimation());
        }

        public void Hide()
        {
            StopAllCoroutines();
            StartCoroutine(HideAnimation());
        }

        public void SetStartState()
        {
            SetTime(0f);
        }

        public void SetEndState()
        {
            // The group is fetched here too because this can run before Awake, for example when a
            // prestige reaches a card on an inactive object.
            if (group == null)
            {
                group = GetComponent<CanvasGroup>();
            }
            group.alpha = 1f;
            transform.localScale = Vector3.one; 
        }

        private IEnumerator RevealAnimation()
        {
            float time = 0f;
            float end = MaxTime;

            while (time < end)
            {
                time += Time.deltaTime;

                SetTime(time);
                yield return null;
            }

            // Snaps to the full pose, because the last frame's time overshoots end and the curves
            // need not finish at 1.
            group.alpha = 1f;
            transform.localScale = Vector3.one;
        }

        private IEnumerator HideAnimation()
        {
            float time = MaxTime;            

            // Runs backward from MaxTime, so the final frame may sample the curves at a slightly
            // negative time; afterwards alpha is forced to 0, but scale keeps its last curve
            // value.
            while (time > 0)
            {
                time -= Time.deltaTime;

                SetTime(time);
                yield return null;
            }

            group.alpha = 0f;            
        }

        private void SetTime(float time)
        {
            float scale = scaleCurve.Evaluate(time);
            transform.localScale = Vector3.one * scale;

            float alpha = alphaCurve.Evaluate(time);
            group.alpha = alpha;
        }
    }
}
