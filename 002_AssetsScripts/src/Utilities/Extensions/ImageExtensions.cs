/*
 * Adds an extension that drops an Image's override sprite so its own sprite shows again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Utilities.Extensions
{
    public static class ImageExtensions
    {
        public static void ClearOverrideSprite(this Image image)
        {
            image.overrideSprite = null;
        }
    }
}
