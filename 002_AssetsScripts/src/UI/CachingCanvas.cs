/*
 * Captures a target UI object into a texture shown on a RawImage, so the live object can stay
 * inactive. CacheCanvas activates the target, renders the camera once with renderMask, and
 * deactivates the target again. OnPostRender, when the camera calls it after that render, copies
 * the screen into a reused texture, restores the mask and shows the image. The rendering flag ties
 * the two halves together, so other frames are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Utilities.Extensions;
using Dorlezo.Util.Extensions;

namespace Assets.Scripts.UI
{
    public class CachingCanvas : MonoBehaviour
    {
        [SerializeField] private Camera cam;
        [SerializeField] private LayerMask renderMask;
        [SerializeField] private RawImage renderImage;
        [SerializeField] private GameObject target;
        [SerializeField] private GameObject[] temporaryDeactivate;
        
        private LayerMask normalMask;
        private Texture2D rendered;
        private bool rendering;
        private bool firstCaptured;

        public void CacheCanvas()
        {
            if (!enabled)
            {
                return;
            }

            target.SetActive(true);
            // Stays hidden until OnPostRender assigns the new texture.
            renderImage.enabled = false;

            Capture();

            target.SetActive(false);
        }


        private void Capture()
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(target.transform.Rect());
            normalMask = cam.cullingMask;
            cam.cullingMask = renderMask;
            rendering = true;
            // The objects in temporaryDeactivate are hidden for the first capture only.
            if (!firstCaptured)
            {
                temporaryDeactivate.ForEach(g => g.SetActive(false));
            }
            cam.Render();
            if (!firstCaptured)
            {
                temporaryDeactivate.ForEach(g => g.SetActive(true));
            }
            firstCaptured = true;
        }

        private void OnPostRender()
        {
            if (!rendering)
            {
                return;
            }

            if (rendered == null)
            {
                // Created once at the screen size of that moment; later captures reuse it even if
                // the screen size changes.
                rendered = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            }

            rendered.ReadPixels(new Rect(0, 0, rendered.width, rendered.height), 0, 0, false);
            rendered.Apply(false, false);

            cam.cullingMask = normalMask;
            cam.targetTexture = null;
            renderImage.texture = rendered;
            renderImage.enabled = true;
            rendering = false;
        }
    }
}
