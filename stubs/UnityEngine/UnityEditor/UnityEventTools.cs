// Stand-in for UnityEditor.Events.UnityEventTools (Unity editor): what the inspector does when a
// listener is set on an event of a scene or prefab object. The player's scenes are built in code, so
// their builders set the listeners a scene file holds this way (see UnityEngine/Events/UnityEvent.cs).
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
            unityEvent.AddPersistentCall(Target(call), call.Method.Name, null);
        }

        // call is a public method of a UnityEngine.Object taking the object argument.
        public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument) where T : Object
        {
            unityEvent.AddPersistentCall(Target(call), call.Method.Name, argument);
        }

        static Object Target(Delegate call)
        {
            var target = call.Target as Object;
            if (ReferenceEquals(target, null))
                throw new ArgumentException("Could not register callback " + call.Method.Name + ": its target is no UnityEngine.Object.");
            return target;
        }
    }
}
