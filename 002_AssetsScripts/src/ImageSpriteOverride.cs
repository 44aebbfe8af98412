/*
 * Clears an Image's override sprite so its own sprite shows again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageSpriteOverride : MonoBehaviour {
    public void ClearOverride(Image image) {
        image.overrideSprite = null;
    }
}
