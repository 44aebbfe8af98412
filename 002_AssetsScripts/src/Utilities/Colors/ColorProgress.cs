/*
 * Recolours a Text as the sibling Scrollable's progress changes, blending from normal toward
 * middle as the progress nears middlePosition.
 */
using Assets.Scripts.UI.Scroller;
using Assets.Scripts.Utilities.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Utilities.Colors
{
    public class ColorProgress : MonoBehaviour
    {
        [SerializeField]
        private Color normal;

        [SerializeField]
        private Color middle;

        [SerializeField]
        private float middlePosition;

        [SerializeField]
        private float normalDistance;

        [SerializeField]
        private Text target;

        private void Awake()
        {
            GetComponent<Scrollable>().onProgressChange += Set;
        }

        private void Set(float value)
        {
            float delta = Mathf.Abs(value - middlePosition);
            // Map is given the input range 0 to normalDistance and the output range 1 to 0.
            // Color.Lerp clamps its factor to 0–1.
            float closeness = MathExtensions.Map(delta, 0, normalDistance, 1, 0);
            Color color = Color.Lerp(normal, middle, closeness);

            target.color = color;
        }
    }
}
