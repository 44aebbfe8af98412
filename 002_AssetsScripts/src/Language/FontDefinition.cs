/*
 * Data asset that pairs a Unity font with a default flag. TextController hands out this font and
 * checks its Text against it.
 */
using Assets.Scripts.Utilities;
using UnityEngine;

namespace Assets.Scripts.Language
{

    [CreateAssetMenu(menuName = "Data/Language/Font")]
    public class FontDefinition : SerializableObject
    {

        [SerializeField]
        private Font font;

        [SerializeField]
        private bool defaultFeature;

        public Font Font
        {
            get
            {
                return font;
            }
        }

        public bool DefaultFeature
        {
            get
            {
                return defaultFeature;
            }
        }

    }
}
