// Stand-in for UnityEngine.MonoBehaviour and ScriptableObject (Unity engine): script bases. The player
// loop (PlayerLoop.cs) sends their messages (Awake, OnEnable, Start, Update...) by reflection and runs
// their coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_OnEnableSent;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine) { PlayerLoop.StopCoroutines(this, c => c.m_Routine == routine); }
        public void StopCoroutine(Coroutine routine) { PlayerLoop.StopCoroutines(this, c => c == routine); }

        // As in Unity this stops only coroutines started by method name, which nothing here does.
        public void StopCoroutine(string methodName) { PlayerLoop.StopCoroutines(this, c => c.m_MethodName == methodName); }

        public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this, c => true); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = "";
            Serializer.FillUnset(instance, null, false, 0);
            PlayerLoop.AwakeAsset(instance);
            return instance;
        }
    }
}
