/*
 * Pairs one slot status with a GameObject that should be visible only for that status. Chest
 * displays hold arrays of these, calling Apply on status changes and Disable to hide them.
 */
using System;
using Dorlezo.Chests;
using UnityEngine;

namespace Assets.Scripts.Chests
{
    [Serializable]
    public class ChestStateDisplay
    {
        [SerializeField]
        private SlotStatus status;

        [SerializeField]
        private GameObject activeObject;

        public void Disable()
        {
            activeObject.SetActive(false);
        }

        public void Apply(SlotStatus currentStatus, bool onlyTrue)
        {
            var active = status == currentStatus;
            if (active == activeObject.activeSelf)
            {
                return;
            }

            // With onlyTrue set, Apply can only switch the object on, never off.
            if (onlyTrue && !active)
            {
                return;
            }
            
            activeObject.SetActive(active);
        }
    }
}
