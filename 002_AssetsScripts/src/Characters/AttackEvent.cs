/*
 * Inspector-wired event that passes the attack counter to its listeners.
 */
using System;
using Spine.Unity;
using UnityEngine.Events;

namespace Assets.Scripts.Characters
{
    [Serializable]
    public class AttackEvent : UnityEvent<int>
    {
    }
}
