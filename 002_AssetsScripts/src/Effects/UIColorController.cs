using Assets.Scripts.Effects.UIColor;
using Assets.Scripts.Utilities.Colors;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Effects
{
    /// <summary>
    /// Tints a group of UI graphics together, lazily collecting images, texts and shadow effects on
    /// first use.
    /// </summary>
    public class UIColorController : MonoBehaviour
    {
        /// <summary>
        /// All of the graphics which are being modified by this controller.
        /// </summary>
        private List<ElementColourer> graphics;

        #region Serialized Properties

        /// <summary>
        /// This determines if nested objects under this object should be referenced at runtime.
        /// </summary>
        [SerializeField]
        private bool useAllChildren = true;

        /// <summary>
        /// Determines if text graphics should be referenced and used.
        /// </summary>
        [SerializeField]
        private bool texts = true;

        /// <summary>
        /// Determines if text effect graphics should be referenced and used.
        /// </summary>
        [SerializeField]
        private bool effects = true;

        /// <summary>
        /// Determines if default image graphics should be referenced and used.
        /// </summary>
        [SerializeField]
        private bool images = true;

        #endregion

        /// <summary>
        /// This will modify the color of graphics controlled by this object.
        /// </summary>
        /// <param name="color">The percent modification to be applied for the controlled graphics.</param>
        public void SetColor(Color color)
        {
            //Check if the graphics have been referenced already.
            if (graphics == null)
                FindRenderers();

            //Change the color on each of those renderers.
            foreach (var g in graphics)
                g.ModifyColor(color);
        }

        /// <summary>
        /// Can be called again to pick up graphics added since the last search; components already
        /// in the list are skipped, so repeated calls add no duplicates.
        /// </summary>
        public void FindRenderers()
        {
            //Initialize the list if it doesnt already exist.
            if (graphics == null)
                graphics = new List<ElementColourer>();

            if (images)
            {
                var imageRenderers = from i in this.FindNewComponents<UnityEngine.UI.Image>() select new ImageColourer(i);
                graphics.AddRange(imageRenderers.Cast<ElementColourer>());
            }
            if (texts)
            {
                var textRenderers = from i in this.FindNewComponents<UnityEngine.UI.Text>() select new TextColourer(i);
                graphics.AddRange(textRenderers.Cast<ElementColourer>());
            }
            if (effects)
            {
                // Outline derives from Shadow, so outlines are also collected here.
                var textEffects = from i in this.FindNewComponents<UnityEngine.UI.Shadow>() select new TextEffectColourer(i);
                graphics.AddRange(textEffects.Cast<ElementColourer>());
            }
        }

        /// <summary>
        /// Passing true includes inactive children, so graphics that are hidden when first searched
        /// are still tinted.
        /// </summary>
        private IEnumerable<T> FindNewComponents<T>() where T : Component
        {
            // Precondition: graphics must already be non-null, which FindRenderers ensures before
            // calling this.
            var components = useAllChildren ? GetComponentsInChildren<T>(true): GetComponents<T>();
            return from c in components
                   where !(from g in graphics
                           select g.Component).Contains(c)
                   select c;
        }
    }
}
