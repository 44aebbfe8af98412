/*
 * Asset holding a UI theme's image, text and text-effect colors, created from the Data/Color Theme
 * menu; code only reads them.
 */
using UnityEngine;

namespace Assets.Scripts.UI.ColorTools
{
    [CreateAssetMenu(menuName = "Data/Color Theme")]
    public class ColorThemeDefinition : ScriptableObject
    {
        [SerializeField] private Color image;
        [SerializeField] private Color text;
        [SerializeField] private Color textEffects;

        public Color Image { get { return image; } }
        public Color Text { get { return text; } }
        public Color TextEffects { get { return textEffects; } }
    }
}
