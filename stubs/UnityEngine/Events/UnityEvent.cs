// Stand-in for UnityEngine.Events (Unity engine): UnityEvent and UnityAction. Listeners added in code
// are called in order, after the persistent calls (those a scene file holds, each with its target
// object), which a scene built in code adds through UnityEditor.Events.UnityEventTools.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> m_Calls = new List<Delegate>();
        readonly List<KeyValuePair<Object, UnityAction>> m_PersistentCalls = new List<KeyValuePair<Object, UnityAction>>();

        public void RemoveAllListeners() { m_Calls.Clear(); }
        public int GetPersistentEventCount() { return m_PersistentCalls.Count; }
        public Object GetPersistentTarget(int index) { return m_PersistentCalls[index].Key; }

        internal void AddPersistentCall(Object target, UnityAction call) { m_PersistentCalls.Add(new KeyValuePair<Object, UnityAction>(target, call)); }

        protected void InvokePersistentCalls()
        {
            foreach (var call in m_PersistentCalls.ToArray())
                call.Value();
        }

        protected void AddCall(Delegate call) { m_Calls.Add(call); }

        protected void RemoveCall(Delegate call)
        {
            var index = m_Calls.LastIndexOf(call);
            if (index >= 0)
                m_Calls.RemoveAt(index);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            InvokePersistentCalls();
            foreach (UnityAction call in m_Calls.ToArray())
                call();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistentCalls();
            foreach (UnityAction<T0> call in m_Calls.ToArray())
                call(arg0);
        }
    }
}
