/*
 * Sizes an element as a fraction of an ancestor RectTransform. Start finds the ancestor. Each
 * frame, Update compares the ancestor's size with the last size applied and, for each axis that
 * changed, passes that size times scaleFactor to the subclass's SetWidth or SetHeight. OnValidate
 * does the same in the editor, for both axes at once.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Scaling
{
    public abstract class UIScaler : MonoBehaviour
    {
        [SerializeField]
        private int parentLevel;

        [SerializeField]
        private bool maxParent;

        [SerializeField]
        private bool autoUpdate = true;
        
        [SerializeField]
        private bool vertical = true;
        
        [SerializeField]
        private bool horizontal = true;

        [SerializeField]
        private Vector2 scaleFactor;

        private RectTransform parent;

        private Vector2 previousSize;

        protected virtual void Start()
        {
            parent = FindParent();
            // Starting from zero makes the first Update apply every enabled axis whose parent size
            // is above 0.1.
            previousSize = Vector2.zero;
        }

        private void Update()
        {
            if( parent == null )
            {
                return;
            }

            Rect rect = parent.rect;
            // Changes of 0.1 or less are ignored. For example, a parent width of 800 with
            // scaleFactor.x 0.25 calls SetWidth(200) and records 800.
            if( Math.Abs( previousSize.x - rect.width ) > 0.1 )
            {
                UpdateX( rect );
            }

            if( Math.Abs( previousSize.y - rect.height ) > 0.1 )
            {
                UpdateY( rect );
            }
        }

        private void UpdateX( Rect rect )
        {
            // A disabled axis leaves previousSize untouched, so it is rechecked every frame but
            // never applied.
            if( !horizontal )
            {
                return;
            }

            SetWidth( rect.width * scaleFactor.x );
            previousSize.x = rect.width;

        }

        private void UpdateY( Rect rect )
        {
            if( !vertical )
            {
                return;
            }

            SetHeight( rect.height * scaleFactor.y );
            previousSize.y = rect.height;
        }

        protected abstract void SetHeight( float value );

        protected abstract void SetWidth( float value );

        private RectTransform FindParent()
        {
            var cur = GetComponent<RectTransform>();

            if( maxParent )
            {
                // Climbs while the parent is a RectTransform and returns the topmost one, stopping
                // below any plain Transform.
                for( RectTransform parent; cur.parent != null; cur = parent )
                {
                    parent = cur.parent as RectTransform;
                    if( parent == null )
                    {
                        return cur;
                    }
                }

                return cur;
            }

            int level = parentLevel;
            while( level-- > 0 )
            {
                if( cur == null )
                {
                    Debug.LogError( "Parent null at level " + level + " on " + name, gameObject );
                    return null;
                }

                // The cast throws if an ancestor is a plain Transform. Stepping past the root
                // makes cur null; the next pass logs that, or, after the last step, the null is
                // returned directly.
                cur = (RectTransform) cur.parent;
            }

            return cur;
        }

        private void OnValidate()
        {
            if( !autoUpdate )
            {
                return;
            }

            if( parent == null )
            {
                Start();
            }

            if( parent == null )
            {
                return;
            }

            Rect rect = parent.rect;
            UpdateX( rect );
            UpdateY( rect );
        }
    }
}
