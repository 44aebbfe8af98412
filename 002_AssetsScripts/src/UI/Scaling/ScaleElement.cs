/*
 * Applies UIScaler's computed sizes as the LayoutElement's preferred width and height, leaving the
 * final size to the layout group. Start is virtual, so when UIScaler.OnValidate calls it, element
 * is cached here too.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Scaling
{
    [RequireComponent(typeof(LayoutElement))]
    [ExecuteInEditMode]
    public class ScaleElement : UIScaler
    {
        private LayoutElement element;

        protected override void Start()
        {
            base.Start();
            element = GetComponent<LayoutElement>();
        }

        protected override void SetWidth( float value )
        {
            element.preferredWidth = value;
        }

        protected override void SetHeight( float value )
        {
            element.preferredHeight = value;
        }
    }
}
