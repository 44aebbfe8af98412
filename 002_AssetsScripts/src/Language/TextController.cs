/*
 * Holds the font definition a sibling Text should use. On Awake it asserts that the Text already
 * has that font, and the assert message names the font applicator.
 */
using Dorlezo.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Language
{
    [RequireComponent(typeof(Text))]
    public class TextController : MonoBehaviour
    {
        [SerializeField]
        FontDefinition font;

        public Font Font
        {
            get
            {
                // Null when no definition is assigned.
                if (font == null)
                {
                    return null;
                }
                return font.Font;
            }
        }

        public FontDefinition Definition
        {
            set
            {
                font = value;
            }
        }

        void Awake()
        {
            Text text = GetComponent<Text>();
            Assert.Equal(text.font, font.Font, "Fonts did not match at runtime. Run the font applicator.");
        }
    }
}
