/*
 * A Graphic that builds no mesh, because every geometry, dirty and rebuild override is empty; it
 * still counts as a Graphic, for example for raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class EmptyImage : Graphic
    {
        public EmptyImage()
        { }

        protected override void OnPopulateMesh(VertexHelper vh)
        { }

        protected override void UpdateGeometry()
        { }

        public override void SetVerticesDirty()
        { }

        public override void SetMaterialDirty()
        { }

        public override void Rebuild(CanvasUpdate update)
        { }
    }
}
