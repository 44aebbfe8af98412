using Assets.Scripts.Utilities.Colors;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Effects.UIColor
{
    class ImageColourer : ElementColourer
    {
        Image image;
        private Color normalColor;
        public ImageColourer(Image image)
        {
            this.image = image;
            normalColor = image.color;
        }

        /// <summary>
        /// The input is an offset relative to the image's colour at construction, not the final
        /// colour.
        /// </summary>
        public void ModifyColor(Color color)
        {
            // Modifier colors with normal colors, since our color values are be relative
            color.g *= 2f; // Multiply by 2 because green's values are typically very low
            color.b -= 0.5f; // Subtract 0.5 because blue is biased to be high so this will compensate
            // The modulo wraps red and blue into the 0 to 1 range. For example, a red offset of
            // 0.7 on a base of 0.5 gives 0.2, and a blue sum of -0.2 gives 0.8.
            color.r = (color.r + normalColor.r) % 1f; // Apply normal red plus our new offset
            color.g = color.g * normalColor.g;
            color.b = ((color.b + normalColor.b) % 1f + 1f) % 1f;

            image.color = color;
        }

        public Component Component
        {
            get { return image; }
        }

    }
}
