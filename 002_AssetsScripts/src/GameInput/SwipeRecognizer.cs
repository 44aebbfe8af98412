/*
 * Turns a one-finger drag into swipe events while the Rage ability is active, and draws a trail
 * that follows the finger. GameStart finds the Rage instance, Update starts RecognizeSwipe on a
 * new touch, and the coroutine reports each qualifying swipe to the scene GameManager and the
 * inspector event before fading the trail out.
 */
using Dorlezo.PlayerAbilities.Abilities.Activated;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.GameInput
{
    public class SwipeRecognizer : MonoBehaviour
    {
        public Abilities.AbilityDefinition ability;

        [Header("Gesture")]
        public float minimumDistance;
        public float maximumTime;

        [Header("Trail")]
        public float alphaChangeSpeed;
        public TrailRenderer trail;

        [SerializeField]
        private UnityEvent onRecognized;

        /// <summary>
        /// True only while a finger is down inside RecognizeSwipe. It is cleared before the
        /// fade-out, so a new touch can start a fresh gesture during the fade.
        /// </summary>
        private bool recognizing;
        private Rage rage;
        /// <summary>
        /// Cached in Start. Reading TrailRenderer.material gives this renderer its own material
        /// instance, so alpha changes affect only this trail.
        /// </summary>
        private Material trailMaterial;

        private void Start()
        {
            trailMaterial = trail.material;
        }

        private void Awake()
        {
            GameManager.OnGameStart += GameStart;
        }

        private void OnDestroy()
        {
            GameManager.OnGameStart -= GameStart;
        }

        private void GameStart()
        {
            // Resolved at game start because the ability manager exists only once the core game
            // has been built; Update skips the touch until GameStart has run.
            rage =
                Dorlezo.Management.ManagerPack.GetManager<Dorlezo.PlayerAbilities.AbilityManager>()
                    .GetAbility(ability) as Rage;
        }

        private void Update()
        {
            if (Input.touchCount > 0 && !recognizing && rage != null && rage.IsActive)
            {
                // Stops the fade-out of a previous gesture so it cannot disable the trail under
                // the new one.
                StopAllCoroutines();
                StartCoroutine(RecognizeSwipe());
            }
        }

        private System.Collections.IEnumerator RecognizeSwipe()
        {
            trail.gameObject.SetActive(true);
            recognizing = true;
            TrailAlpha = 0.0f;
            Vector2 startPosition = Input.touches[0].position;
            Vector2 endPosition = startPosition;
            Vector2 lastSwipe = Vector2.zero;

            while (Input.touchCount > 0 && rage.IsActive)
            {
                Vector2 point = Input.touches[0].position;
                endPosition = point;

                Vector3 worldPos = Camera.main.ScreenToWorldPoint(point);
                worldPos.z = 0;
                trail.transform.position = worldPos;

                if (Vector2.Distance(startPosition, endPosition) > minimumDistance)
                {
                    TrailAlpha = Mathf.Lerp(TrailAlpha, 1.0f, Time.deltaTime * alphaChangeSpeed);
                }

                Vector2 direction = endPosition - startPosition;
                if (direction.magnitude > minimumDistance)
                {
                    // The first qualifying move fires a swipe, and after that only a flip in
                    // horizontal sign fires one. With minimumDistance 50 and a start of (100,100),
                    // the finger at (160,100) fires (60,0). Moving on to (230,100) is the same
                    // sign and does not fire, and coming back to (100,100) fires.
                    if (lastSwipe == Vector2.zero || System.Math.Sign(lastSwipe.x) != System.Math.Sign(direction.x))
                    {
                        SwipeRecognized(direction);
                        startPosition = point;
                        lastSwipe = direction;
                    }
                }

                yield return 0;
            }

            recognizing = false;

            // Lerp only eases toward 0 and never reaches it exactly, so the loop stops at 0.1 and
            // then hides the trail.
            while (TrailAlpha > 0.1f)
            {
                TrailAlpha = Mathf.Lerp(TrailAlpha, 0, Time.deltaTime * alphaChangeSpeed);
                yield return 0;
            }

            trail.gameObject.SetActive(false);
        }

        private void SwipeRecognized(Vector2 direction)
        {
            GameManager.Instance.swipeRecognized(direction);
            onRecognized.Invoke();
        }

        private float TrailAlpha
        {
            // Alpha is read back from _TintColor, so each fade step continues from the value the
            // previous frame left.
            get { return trailMaterial.GetColor("_TintColor").a; }
            set { trailMaterial.SetColor("_TintColor", new Color(1, 1, 15, value)); }
        }
    }
}
