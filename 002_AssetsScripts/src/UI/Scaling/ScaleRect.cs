/*
 * Applies UIScaler's computed sizes directly to this RectTransform along each axis, keeping its
 * current anchors. The component is cached in Start, which UIScaler.OnValidate also calls while no
 * parent is set.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Scaling
{
    [RequireComponent( typeof(RectTransform) )]
    [ExecuteInEditMode]
    public class ScaleRect : UIScaler
    {
        private RectTransform rect;

        protected override void Start()
        {
            base.Start();
            rect = GetComponent<RectTransform>();
        }

        protected override void SetWidth( float value )
        {
            rect.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, value );
        }

        protected override void SetHeight( float value )
        {
            rect.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, value );
        }
    }
}
