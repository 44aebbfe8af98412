/*
 * Reveals or hides a set of cards one after another. The occluder supplies the cards, each is
 * paired with its CardRevealer, and each card's animation starts one period after the previous
 * one. After the last card, the sequence waits for the first card's MaxTime, raises the matching
 * UnityEvent and then runs the caller's callback. Reveal and Hide share the same coroutines, so
 * starting either one cancels any sequence already running.
 */
using Assets.Scripts.UI;
using Assets.Scripts.Utilities;
using Dorlezo.Player;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Effects.CardEffects
{
    public class CardRevealSequencer : MonoBehaviour
    {
        /// <summary>
        /// Seconds waited before the first card of a reveal starts; hiding does not wait this.
        /// </summary>
        [SerializeField] private float startDelay;
        [SerializeField] private float period;
        /// <summary>
        /// Seconds between onRevealed and the reveal callback; hiding does not use it.
        /// </summary>
        [SerializeField] private float minimumCloseTime;
        [SerializeField] private CardOccluder occluder;
        [SerializeField] private UnityEvent onRevealed, onClosed;

        private void Awake()
        {
            // Prestige calls SetEndState on every card, so all of them, inactive ones included, go
            // straight to full alpha and unit scale.
            PlayerManager.OnPrestige.Event += Prestige;
        }

        private void Prestige()
        {
            // Searches the whole subtree, this object included, unlike RevealInstantly, which
            // looks only at direct children.
            foreach (var card in GetComponentsInChildren<CardRevealer>(true))
            {
                card.SetEndState();
            }
        }

        public void Reveal()
        {
            Reveal(null);
        }

        public void RevealInstantly()
        {
            // Only direct children are checked, so cards nested deeper keep their current state.
            foreach (Transform child in transform)
            {
                var card = child.GetComponent<CardRevealer>();
                if (card != null)
                {
                    card.SetEndState();
                }
            }
        }

        public void Hide()
        {
            Hide(null);
        }

        public void Reveal(Action onComplete)
        {
            // An inactive object cannot run coroutines, so the call returns here and onComplete is
            // never invoked.
            if (!isActiveAndEnabled)
                return;

            // Cancels a reveal or hide in progress, and that sequence's UnityEvent and callback
            // are then skipped.
            StopAllCoroutines();
            StartCoroutine(RevealSequence(onComplete));
        }

        public void Hide(Action onComplete)
        {
            if (!isActiveAndEnabled)
                return;

            StopAllCoroutines();
            StartCoroutine(HideSequence(onComplete));
        }

        private IEnumerator RevealSequence(Action onComplete)
        {
           
            yield return new WaitForSeconds(startDelay);

            var cards = CalculateCards();           

            foreach (var card in cards)
            {
                card.Revealer.Reveal();
                yield return new WaitForSeconds(period);
            }

            // Waits for the first card's animation only. With 4 cards, period 0.2, MaxTime 0.5 and
            // no start delay, the last card starts at 0.6, the loop ends at 0.8 and onRevealed
            // fires at 1.3 seconds.
            yield return new WaitForSeconds(cards.Count > 0 ? cards[0].Revealer.MaxTime : 0f);

            onRevealed.Invoke();

            yield return new WaitForSeconds(minimumCloseTime);

            if (onComplete != null)
                onComplete();
        }

        private List<Card> CalculateCards()
        {
            // The order of the occluder's list sets the order in which the cards animate.
            var occludables = occluder.CalculateOccludables();
            var cards = new List<Card>(occludables.Count);

            for (int i = 0; i < occludables.Count; i++)
            {
                cards.Add(new Card(occludables[i]));
            }
            return cards;

        }

        private IEnumerator HideSequence(Action onComplete)
        {
            var cards = CalculateCards();

            foreach (var card in cards)
            {
                card.Revealer.Hide();
                yield return new WaitForSeconds(period);
            }

            yield return new WaitForSeconds(cards.Count > 0 ? cards[0].Revealer.MaxTime : 0f);

            onClosed.Invoke();

            if (onComplete != null)
                onComplete();
        }

        private class Card
        {
            public CardRevealer Revealer { get; private set; }
            public Occludable Occludable { get; private set; }

            public Card(Occludable occludable)
            {
                Occludable = occludable;
                Revealer = occludable.GetComponent<CardRevealer>();
            }
        }
    }
}
