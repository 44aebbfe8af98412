/*
 * Shows the time left on a promotion as an hours:minutes:seconds countdown, refreshed by a
 * coroutine. Start registers this bubble with the Promotions singleton. UpdateTiming stores a
 * promotion and restarts the countdown. OnEnable restarts it only once a promotion is known, since
 * deactivating the object stops its coroutines.
 */
using Assets.Scripts.UI.Bubbles;
using NordeVex.Promotions;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG = NordeVex;
using UI = UnityEngine.UI;

namespace Assets.Scripts.UI.Bubbles
{
    public class PromoBubble : Bubble
    {

        [SerializeField] private UnityEngine.UI.Text m_text;

        private Promotion promotion;

        private void Start()
        {
            Promotions.Instance.SetBubble(this);
        }

        private void OnEnable()
        {
            if (promotion != null)
            {
                StartCoroutine(Timer());
            }
        }

        public void UpdateTiming(Promotion p)
        {
            // Stops any running countdown first, so two timers never write the text at once.
            StopAllCoroutines();
            promotion = p;
            StartCoroutine(Timer());
        }

        IEnumerator Timer()
        {
            while (enabled && gameObject.activeInHierarchy)
            {
                yield return new WaitForSeconds(1);
                TimeSpan tr = promotion.Remaining;
                // Hours leaves out whole days, so 1 day 2 h 3 min 4 s shows as 02:03:04.
                m_text.text = $"{string.Format("{0:D2}:{1:D2}:{2:D2}", tr.Hours, tr.Minutes, tr.Seconds)}";
            }
        }

    }
}
