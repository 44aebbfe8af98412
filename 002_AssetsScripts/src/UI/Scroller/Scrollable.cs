using System;
using Assets.Scripts.Utilities.Extensions;
using Assets.Scripts.Utilities.Pool;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#else
using Dorlezo.Util;
using Dorlezo.Util.Extensions;
#endif

namespace Assets.Scripts.UI.Scroller
{
    public class Scrollable : MonoBehaviour, Poolable
    {
        public event Action<float> onProgressChange = f => { };

        public float heightOffset;
        public AnimationCurve scaleOverProgress;
        public AnimationCurve alphaOverProgress;

        private float previousChange;
        private float progress;

        public int Index { get; set; }

        public float Progress
        {
            get { return progress; }
            set
            {
                if( Math.Abs( previousChange - value ) > 0.01 )
                {
                    previousChange = value;
                    onProgressChange.Invoke( value );
                }

                AnimatePosition( value );
                AnimateScale( value );
                progress = value;
            }
        }

        public int Sort { get; set; }

        private RectTransform rect;
        private CanvasGroup group;

        private void Awake()
        {
            rect = GetComponent<RectTransform>();
            group = GetComponent<CanvasGroup>();
        }

        private void AnimatePosition( float progress )
        {
            var parent = (RectTransform) rect.parent;
            Rect parentRect = parent.rect;
            float maxX = parentRect.xMax;
            float minX = parentRect.xMin;

            float x = progress.Map( 1.0f, 0.0f, minX, maxX );
            x += rect.rect.width*heightOffset;

            Vector2 offset = rect.anchoredPosition;
            offset.x = x;
            rect.anchoredPosition = offset;
        }

        private void AnimateScale( float progress )
        {
            float scale = scaleOverProgress.Evaluate( progress );
            transform.localScale = Vector3.one*scale;
            group.alpha = alphaOverProgress.Evaluate( progress );
        }

        public void Activate()
        {
            gameObject.SetActive( true );
        }

        public void Deactivate()
        {
            gameObject.SetActive( false );
        }

        public Transform GetTransform()
        {
            return transform;
        }

        public bool IsActive()
        {
            return gameObject.activeInHierarchy;
        }
    }
}
