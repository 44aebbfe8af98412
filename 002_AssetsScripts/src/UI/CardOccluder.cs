/*
 * Feeds the world-space left and right edges of a container to a list of Occludable items, so that
 * each can set its own state, and repeats this as a scroll view moves. Activate builds the list
 * once, optionally from direct children, measures the edges and evaluates every item. Add
 * registers more items; an item is dropped when it reports destruction and triggers a new pass
 * when it signals a change. Scrolling re-evaluates only after this object has moved at least 5
 * units on x. Disabling sets every item's state to false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dorlezo.Util;
using System.Collections;

namespace Assets.Scripts.UI
{
    public class CardOccluder : MonoBehaviour
    {
        [SerializeField] private RectTransform container;
        [SerializeField] private ScrollRect scroller;
        [SerializeField] private bool getChildrenOnActivate = true;

        private float containerLeft;
        private float containerRight;
        private float lastUpdateX;

        private List<Occludable> children;

        public void Activate()
        {
            // Activate may run only once. Add, UpdateOcclusion and CalculateOccludables use
            // children without a null check, so they need Activate to have run first.
            Assert.Null(children, "Already activated!");

            children = new List<Occludable>();

            if (getChildrenOnActivate)
            {
                foreach (Transform child in transform)
                {
                    Occludable occludable = child.GetComponent<Occludable>();
                    if (occludable != null)
                    {
                        Add(occludable);
                    }
                }
            }


            // float.MinValue makes the next distance check far exceed 5, which forces the next
            // scroll to update.
            lastUpdateX = float.MinValue;

            // The edges are measured only here, so later moves or resizes of the container are not
            // picked up.
            containerLeft = container.TransformPoint(container.rect.xMin, 0, 0).x;
            containerRight = container.TransformPoint(container.rect.xMax, 0, 0).x;
            // The children added above were evaluated before the edges were known.
            UpdateOcclusion();
        }

        public void Add(Occludable occludable)
        {
            children.Add(occludable);

            // A coroutine cannot start on an inactive object, hence the active check before
            // scheduling the pass one frame later.
            occludable.OnDestroyed += () =>
            {
                children.Remove(occludable);
                if(gameObject != null && isActiveAndEnabled)
                {
                    StartCoroutine(UpdateNextFrame());
                }
            };
            occludable.UpdateSet += UpdateOcclusion;

            // Each Add evaluates the whole list, so Activate with n children runs n passes before
            // its final one.
            UpdateOcclusion();
        }

        private IEnumerator UpdateNextFrame()
        {
            yield return 0;
            UpdateOcclusion();
        }

        private void OnEnable()
        {
            scroller.onValueChanged.AddListener(Scrolled);

            lastUpdateX = float.MinValue;

            Scrolled(scroller.normalizedPosition);
        }

        private void OnDisable()
        {
            scroller.onValueChanged.RemoveListener(Scrolled);

            if (children == null)
            {
                return;
            }

            foreach (Occludable occludable in children)
            {
                occludable.SetState(false);
            }
        }

        private void Scrolled(Vector2 scroll)
        {
            if (children == null)
            {
                return;
            }

            // Example: with the last pass at x = 100, a move to 103 is skipped; at 106 an update
            // runs and 106 is stored.
            if (Mathf.Abs(lastUpdateX - transform.localPosition.x) < 5f)
            {
                return;
            }

            lastUpdateX = transform.localPosition.x;

            UpdateOcclusion();
        }

        public void UpdateOcclusion()
        {
            for (int i = 0; i < children.Count; i++)
            {
                Occludable occludable = children[i];

                // Inactive items are skipped and keep their last state.
                if (!occludable.gameObject.activeInHierarchy)
                {
                    continue;
                }

                occludable.ApplyState(containerLeft, containerRight);
            }
        }

        /// <summary>
        /// Calls DetermineState rather than ApplyState, and returns the live list itself, not a
        /// copy.
        /// </summary>
        public List<Occludable> CalculateOccludables()
        {
            foreach (Occludable occludable in children)
            {
                if (!occludable.gameObject.activeInHierarchy)
                {
                    continue;
                }
                occludable.DetermineState(containerLeft, containerRight);
            }

            return children;
        }
    }
}
