// Stand-in for UnityEditor.Events.UnityEventTools (Unity editor): adds an event's persistent calls, the
// calls a scene file holds with their target objects (the target is the called method's object), for
// the scenes built in code.
using UnityEngine;
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.AddPersistentCall((Object)call.Target, call);
        }

        public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument) where T : Object
        {
            unityEvent.AddPersistentCall((Object)call.Target, () => call(argument));
        }
    }
}
