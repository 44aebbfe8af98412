/*
 * Colors the Image, Text and Shadow components on this object, and on its children when
 * includeChildren is set, from a ColorThemeDefinition. Images take its Image color, texts its Text
 * color and shadows its TextEffects color. The colors are applied on Awake, whenever
 * Apply(definition) sets a new theme, and in the editor when applyNow is ticked.
 */
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ColorTools
{
    public class ColorThemeApply : MonoBehaviour
    {
        [SerializeField]
        private bool applyNow = false;

        [SerializeField]
        private bool includeChildren;

        [SerializeField]
        private ColorThemeDefinition color;

        private void Awake()
        {
            Apply();
        }

        public void Apply(ColorThemeDefinition definition)
        {
            color = definition;
            Apply();
        }

        private void Apply()
        {
            if (color == null)
            {
                // With no theme assigned, the components keep their current colors.
                return;
            }

            Image[] images = includeChildren ? GetComponentsInChildren<Image>() : GetComponents<Image>();
            foreach (Image image in images)
            {
                image.color = color.Image;
            }

            Text[] texts = includeChildren ? GetComponentsInChildren<Text>() : GetComponents<Text>();
            foreach (Text text in texts)
            {
                text.color = color.Text;
            }

            // Outline derives from Shadow, so outlines are recolored here too.
            Shadow[] shadows = includeChildren ? GetComponentsInChildren<Shadow>() : GetComponents<Shadow>();
            foreach (Shadow shadow in shadows)
            {
                shadow.effectColor = color.TextEffects;
            }
        }

        private void OnValidate()
        {
            if (applyNow)
            {
                // Reset first, so the box acts as a one-shot button.
                applyNow = false;
                Apply();
            }
        }
    }
}
