// Stand-in for Unity's player loop (Unity engine). Stage 1 placeholder.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public static float FrameStep = 1f / 30f;
        internal static void ScheduleDestroy(Object obj) { obj.m_Destroyed = true; }
        internal static void Activate(GameObject go) { }
        internal static void Deactivate(GameObject go) { }
        internal static void Activate(Component component) { }
        internal static void Disable(Behaviour behaviour) { }
        internal static void AwakeAsset(ScriptableObject asset) { }
        internal static void Quit() { }
        internal static void AddLog(LogType type, string message) { Console.WriteLine(message); }
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) { return new Coroutine(owner, routine, null); }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match) { }
    }

    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent) { return original; }
        internal static Object Clone(Object original, Transform parent, Vector3 position, Quaternion rotation) { return original; }
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays) { return original; }
    }
}
