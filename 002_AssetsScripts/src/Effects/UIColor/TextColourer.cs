using Assets.Scripts.Utilities.Colors;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Effects.UIColor
{
    public class TextColourer : ElementColourer
    {
        Text text;
        private Color originalColor;
        public TextColourer(Text text)
        {
            this.text = text;
            // The colour at construction is the base that every later tint is blended with.
            this.originalColor = text.color;
        }

        public void ModifyColor(Color color)
        {
            // Modify colors by blending with the original colour - having the 
            //specified colour as a source color is what changes the chrominance/hue/tint/"color" of the text
            text.color = ColorMath.ModifyColor(originalColor, color);
        }

        public Component Component
        {
            get { return text; }
        }

    }
}
