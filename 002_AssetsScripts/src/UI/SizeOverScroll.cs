using System.Linq;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#else
using Dorlezo.Util;
using Dorlezo.Util.Extensions;
#endif

namespace Assets.Scripts.UI
{
    public class SizeOverScroll : MonoBehaviour
    {
        [SerializeField]
        private RectTransform parent;
        
        [SerializeField]
        private RectTransform window;

        [SerializeField]
        private AnimationCurve size;

        private RectTransform[] children;

        private void Update()
        {
            CheckChildren();

            foreach( RectTransform child in children )
            {
                float childAnchor = parent.anchoredPosition.x - (parent.rect.width/2) + child.anchoredPosition.x;
                float childRatio = (childAnchor/window.rect.width) + 0.5f;
                float scale = size.Evaluate( childRatio );
                child.transform.localScale = Vector3.one*scale;
            }
        }

        private void CheckChildren()
        {
            if( children == null || children.Length != parent.childCount )
            {
                children = parent.Cast<RectTransform>().ToArray();
            }
        }
    }
}
