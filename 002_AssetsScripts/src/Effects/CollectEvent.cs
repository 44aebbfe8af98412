/*
 * A UnityEvent with a Vector3 argument, marked Serializable so listeners can be wired in the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using System;


namespace Assets.Scripts.Effects
{
    [Serializable]
    public class CollectEvent : UnityEvent<Vector3>
    {

    }
}
