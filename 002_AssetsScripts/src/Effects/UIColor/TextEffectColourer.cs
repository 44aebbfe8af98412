namespace Assets.Scripts.Effects.UIColor
{
    using Assets.Scripts.Utilities.Colors;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// This class takes care of the color application to a given text effect.
    /// </summary>
    public class TextEffectColourer : ElementColourer
    {
        /// <summary>
        /// The visual effect to be colored.
        /// </summary>
        private Shadow effect;

        /// <summary>
        /// The original color of the graphic.
        /// </summary>
        private Color originalColor;

        /// <summary>
        /// Captures the shadow's authored colour once, so every later tint is computed from it
        /// rather than from an already tinted colour.
        /// </summary>
        public TextEffectColourer(Shadow effect)
        {
            this.effect = effect;
            originalColor = effect.effectColor;
        }

        /// <summary>
        /// Tints never accumulate: each call replaces the effect colour with the original combined
        /// with the given colour.
        /// </summary>
        public void ModifyColor(Color color)
        {
            effect.effectColor = ColorMath.ModifyColor(originalColor, color);
        }

        /// <summary>
        /// This is the associated component with the target effect.
        /// </summary>
        public Component Component
        {
            get { return effect; }
        }
    }
}
