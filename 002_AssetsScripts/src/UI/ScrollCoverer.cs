using UnityEngine;
using UnityEngine.UI;

#if UNITY_EDITOR
using UnityEditor;
#else
using Dorlezo.Util;
using Dorlezo.Util.Extensions;
#endif

namespace Assets.Scripts.UI
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollCoverer : MonoBehaviour
    {
        [SerializeField]
        private float coverDistance;

        [SerializeField]
        private GameObject leftCover;

        [SerializeField]
        private GameObject rightCover;

        private bool leftCovered;

        private bool rightCovered;

        private void Awake()
        {
            GetComponent<ScrollRect>().onValueChanged.AddListener( OnScrollChange );
        }

        private void OnScrollChange( Vector2 scroll )
        {
            float x = scroll.x;
            bool left = x < coverDistance;

            if( left != leftCovered )
            {
                leftCover.SetActive( !left );
                leftCovered = left;
            }

            bool right = x > ( 1.0f - coverDistance );

            if( right != rightCovered )
            {
                rightCover.SetActive( !right );
                rightCovered = right;
            }

        }
    }
}
