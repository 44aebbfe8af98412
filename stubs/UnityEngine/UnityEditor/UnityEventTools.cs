// Stand-in for UnityEditor.Events.UnityEventTools (Unity editor): what the inspector does when a
// listener is set on an event of a scene or prefab object. The player's scenes are built in code, so
// their builders set a prefab's listeners this way (see UnityEngine/Events/UnityEvent.cs).
using System;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        // call is a public method without arguments of a UnityEngine.Object.
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            var target = call.Target as Object;
            if (ReferenceEquals(target, null))
                throw new ArgumentException("Could not register callback " + call.Method.Name + ": its target is no UnityEngine.Object.");
            unityEvent.AddPersistentCall(target, call.Method.Name);
        }
    }
}
