using System;
using System.Collections.Generic;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Extensions;
using Assets.Scripts.Utilities.Pool;
using UnityEngine;
using UnityEngine.EventSystems;

#if UNITY_EDITOR
using UnityEditor;
#else
using Dorlezo.Util;
using Dorlezo.Util.Extensions;
#endif

namespace Assets.Scripts.UI.Scroller
{
    public class InfiniteScroller : MonoBehaviour
    {
        public event Action<Scrollable> onNewScrollable = n => { };

        [SerializeField]
        private GameObject levelPrefab;

        [SerializeField]
        private int count;

        [SerializeField]
        private float separation;

        [SerializeField]
        private float maxSlotProgress;

        [SerializeField]
        private float slideSpeed;

        private List<Scrollable> visibleSlots;

        private Pool<Scrollable> slotPool;

        private float currentProgress;

        private int currentIndex;

        private float previousAdd;

        private Transform currentFront;

        private float targetProgress;

        private bool started;

        public float Progress
        {
            get { return currentProgress; }
        }

        private void Start()
        {
            if( started )
            {
                return;
            }

            started = true;
            visibleSlots = new List<Scrollable>();
            slotPool = new Pool<Scrollable>( transform );

            for( int i = 0; i < count; i++ )
            {
                Scrollable slot = levelPrefab.CreateInstance<Scrollable>();
                slot.transform.SetParent( transform, false );
                slotPool.AddObject( slot, false );
            }
        }

        public void Reset()
        {
            foreach( Scrollable scrollable in visibleSlots )
            {
                slotPool.DeactivateObject( scrollable );
            }

            visibleSlots.Clear();
            currentIndex = 0;
            previousAdd = 0;
            targetProgress = 0;
            ResetToIndex( 0 );
        }

        private void CheckStart()
        {
            if( !started )
            {
                Start();
            }
        }

        public void ResetToIndex( int index )
        {
            CheckStart();

            targetProgress = CalculateGlobalProgress( index, 0.5f );
            SetProgress( targetProgress );
        }

        public void SlideToIndex( int index )
        {
            CheckStart();

            targetProgress = CalculateGlobalProgress( index, 0.5f );
        }

        private void Update()
        {
            float progress = Mathf.Lerp( currentProgress, targetProgress, slideSpeed * Time.deltaTime );
            SetProgress( progress );
        }

        private void SetProgress( float progress )
        {
            currentProgress = progress;

            int index = currentIndex;
            while( progress - previousAdd > separation )
            {
                previousAdd += separation;

                if( CalculateSlotProgress( index++, progress ) > maxSlotProgress )
                {
                    if( visibleSlots.Count > 0 )
                    {
                        Scrollable slot = visibleSlots[0];
                        if( CalculateSlotProgress( slot.Index, progress ) > maxSlotProgress )
                        {
                            RemoveSlot( slot );
                        }
                    }

                    currentIndex++;
                }
                else
                {
                    Scrollable scrollable = GenerateNextSlot();
                    visibleSlots.Add( scrollable );
                }
            }

            int childCount = transform.childCount;
            Transform front = null;

            for( int i = 0; i < visibleSlots.Count; i++ )
            {
                Scrollable slot = visibleSlots[i];
                float slotProgress = CalculateSlotProgress( slot.Index, progress );
                slot.Progress = slotProgress;
                int desiredSortIndex = childCount - Mathf.RoundToInt( Mathf.Abs( slotProgress - 0.5f ) / separation );

                if( desiredSortIndex == childCount )
                {
                    front = slot.transform;
                }

                if( slotProgress > maxSlotProgress)
                {
                    RemoveSlot( slot );
                }
            }

            if( front != null && front != currentFront )
            {
                front.SetAsLastSibling();
                currentFront = front;
            }
        }

        private void RemoveSlot( Scrollable slot )
        {
            slotPool.DeactivateObject( slot );
            visibleSlots.Remove( slot );
        }

        public float CalculateSlotProgress( int index, float globalProgress )
        {
            return globalProgress - (index*separation) - separation;
        }

        public float CalculateGlobalProgress( int index, float localProgress )
        {
            return localProgress + separation + (index*separation);
        }

        private Scrollable GenerateNextSlot()
        {
            Scrollable slot = slotPool.LoadActiveObject();

            slot.Index = currentIndex++;

            onNewScrollable( slot );

            return slot;
        }
    }
}
