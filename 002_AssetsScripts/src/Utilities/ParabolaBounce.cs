/*
 * Models a bouncing motion as a queue of parabolic arcs, with x used as elapsed time and y as
 * height. The constructor splits start to end into arcs that each span half the width of the one
 * before, lands each arc on the straight ground line between start and end, and decays the apex
 * height toward the ground. AddTime advances time, drops finished arcs, raises OnApex once per arc
 * when the apex is passed and Completed when the last arc ends, and returns the current height.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Utilities.Extensions;
using Object = System.Object;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public class ParabolaBounce
    {
        private Queue<ParabolaSolver> parabolas;
        private float time;
        private bool apexed;

        /// <summary>
        /// Holds the original endpoints, since the constructor only moves its parameters;
        /// CurrentGround reads these.
        /// </summary>
        private Vector2 start;
        private Vector2 end;

        /// <summary>
        /// Both events start with empty handlers, so raising them without subscribers does nothing.
        /// </summary>
        public event Action<ParabolaSolver> OnApex = (s) => { };

        public event Action Completed = () => { };

        public ParabolaBounce(Vector2 start, Vector2 end, int bounces, float initialHeight, float heightDecay)
        {
            this.start = start;
            this.end = end;

            var originalStart = start;
            var originalEnd = end;

            parabolas = new Queue<ParabolaSolver>();

            // For start (0,0), end (8,0) and 3 bounces, the arcs span x 0..4, 4..6 and 6..7,
            // approaching 8 without reaching it.
            end.x = Mathf.Lerp(start.x, end.x, 0.5f);
            for (int i = 0; i < bounces; i++)
            {
                var percentInput = MathExtensions.Map(end.x, originalStart.x, originalEnd.x, 0, 1);
                // Lands the arc on the straight line between the original endpoints at this x.
                end.y = Mathf.Lerp(originalStart.y, originalEnd.y, percentInput);
                var cX = Mathf.Lerp(start.x, end.x, 0.5f);
                var A = start;
                var B = new Vector2(cX, initialHeight);
                var C = end;
                var t = Mathf.Abs(C.x - A.x);
                start = end;
                end = start + new Vector2(t / 2, 0);
                // A heightDecay of 1 keeps the apex height and 0 drops it to the landing height.
                initialHeight = Mathf.Lerp(end.y, initialHeight, heightDecay);
                var parabola = new ParabolaSolver(A, B, C);
                parabolas.Enqueue(parabola);
            }
        }

        public float CurrentGround()
        {
            // Maps time across the original start and end x to give the straight-line ground
            // height, unclamped.
            var tMapped = (time - start.x) / (end.x - start.x);
            return Mathf.Lerp(start.y, end.y, tMapped);
        }

        public float AddTime(float delta)
        {
            if (delta < 0f)
                throw new Exception("Only positive numbers can be used!");

            // Time starts at zero and is compared directly with the arcs' x values.
            time += delta;

            while (time > parabolas.Peek().C.x)
            {
                var finished = parabolas.Dequeue();
                apexed = false;
                if (parabolas.Count == 0)
                {
                    Completed();
                    // Callers must stop once Completed has fired; the queue is then empty, so a
                    // later Peek throws InvalidOperationException.
                    return finished.C.y;
                }
            }

            //we check if apexed after the while loop so that if multiple parabolas get completed together we don't call the event
            if (!apexed)
            {
                if (time > parabolas.Peek().B.x)
                {
                    apexed = true;
                    OnApex(parabolas.Peek());
                }
            }

            var parabola = parabolas.Peek();
            var newVal = parabola.Evaluate(time);
            return newVal;
        }
    }
}
