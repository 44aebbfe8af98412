/*
 * Gives the world point reached by transforming minus anchoredPosition from the RectTransform's
 * own local space. It is computed on first read and cached, so later moves or layout changes do
 * not update it.
 */
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public class CanvasMount : MonoBehaviour
    {
        private Vector3 position;
        private bool calculated;

        public Vector3 Position
        {
            get
            {
                Calculate();
                return position;
            }
        }

        private void Calculate()
        {
            if (calculated) return;
            RectTransform rect = GetComponent<RectTransform>();
            Vector2 anchorOffset = -rect.anchoredPosition;
            position = rect.TransformPoint(anchorOffset);
            calculated = true;
        }
    }
}
