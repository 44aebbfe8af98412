/*
 * Drifts the object toward a point chosen by Perlin noise inside a fraction of the main camera's
 * view. OnEnable picks a random noise offset, measures the view's corners in world space and runs
 * one Update straight away. Each Update advances the noise and maps two samples into area. It
 * converts the result to world coordinates, scales it by amplitude and moves toward it at
 * lerpSpeed units per second.
 */
using Assets.Scripts.Utilities.Extensions;
using UnityEngine;

namespace Assets.Scripts.Movement
{
    public class Wiggler : MonoBehaviour
    {
        public Rect area = new Rect(0f, 0f, 1f, 1f);

        public float perlinSpeed;
        public float amplitude;
        public float lerpSpeed;

        private float progress;

        private Rect screenArea;

        private void OnEnable()
        {
            progress = Random.Range(0f, 1000f);

            //calc the camera area based on 2d edges
            var min = Camera.main.ScreenToWorldPoint(Vector3.zero);
            var max = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
            screenArea = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);

            Update();
        }

        private void Update()
        {
            progress += Time.deltaTime * perlinSpeed;
            // The second sample is offset by 1000, so x and y read different parts of the noise.
            var rand = new Vector2(Mathf.PerlinNoise(progress, 0f), Mathf.PerlinNoise(progress + 1000, 0f));

            //map perlins to their respective area
            rand.x = rand.x.Map(0f, 1f, area.x, area.width);
            // area.y and area.height are passed as the two ends of the range, so height acts as an
            // upper fraction and not as a size. The same holds for x and width.
            rand.y = rand.y.Map(0f, 1f, area.y, area.height);

            //adjust for the screen
            rand.x *= screenArea.width;
            rand.y *= screenArea.height;
            rand.x += screenArea.x;
            rand.y += screenArea.y;

            // Amplitude multiplies the whole world position, including the screen offset, so it
            // scales the target about the world origin.
            var lerpTarget = new Vector3(rand.x, rand.y, 0f) * amplitude;
            transform.position = Vector3.MoveTowards(transform.position, lerpTarget, Time.deltaTime * lerpSpeed);
        }
    }
}
