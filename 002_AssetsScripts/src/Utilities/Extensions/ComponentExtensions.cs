/*
 * Returns the component's transform as a RectTransform, or null when it is a plain Transform.
 */
using UnityEngine;

namespace Assets.Scripts.Utilities.Extensions
{
    public static class ComponentExtensions
    {
        public static RectTransform Rect(this Component component)
        {
            return component.transform as RectTransform;
        }
    }
}
