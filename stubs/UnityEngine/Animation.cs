// Stand-in for UnityEngine.Animator, AnimatorStateInfo, AnimationCurve and Keyframe (Unity engine).
// Nothing is animated: an Animator keeps its parameters as plain state. What a controller's clips
// would do through animation events is given to it as data (events: a trigger or bool parameter,
// a script method of the object and a delay), so that, say, a lightbox's "Open" trigger calls its
// lightboxShown() when the clip would end.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimatorEvent
    {
        // Parameter that starts the clip: a trigger's name, a bool's name (set to true) or "!" and a
        // bool's name (set to false).
        public string parameter;
        public string functionName;
        public float time;
    }

    public struct AnimatorStateInfo
    {
        readonly string m_Name;

        internal AnimatorStateInfo(string name) { m_Name = name; }

        public bool IsName(string name) { return m_Name == name; }
    }

    public class Animator : Behaviour
    {
        // The controller's animation events (the driver or data asset adds them).
        [SerializeField] List<AnimatorEvent> m_Events = new List<AnimatorEvent>();

        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();
        string m_State = "";
        int m_Generation;

        public bool isInitialized { get { return isActiveAndEnabled; } }

        public void AddEvent(string parameter, string functionName, float time)
        {
            m_Events.Add(new AnimatorEvent { parameter = parameter, functionName = functionName, time = time });
        }

        public bool GetBool(string name)
        {
            bool value;
            return m_Bools.TryGetValue(name, out value) && value;
        }

        public void SetBool(string name, bool value)
        {
            bool old;
            if (m_Bools.TryGetValue(name, out old) && old == value)
                return;
            m_Bools[name] = value;
            Start(value ? name : "!" + name);
        }

        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
            Start(name);
        }

        public void ResetTrigger(string name) { m_Triggers.Remove(name); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(m_State); }

        // The clip started by the parameter replaces the one playing, whose events are dropped.
        void Start(string parameter)
        {
            m_State = parameter;
            var generation = ++m_Generation;
            foreach (var animatorEvent in m_Events)
            {
                if (animatorEvent.parameter != parameter)
                    continue;
                var function = animatorEvent.functionName;
                PlayerLoop.After(animatorEvent.time, () =>
                {
                    if (m_Generation != generation || m_Destroyed || !isActiveAndEnabled)
                        return;
                    m_Triggers.Remove(parameter);
                    PlayerLoop.SendToObject(gameObject, function);
                });
            }
        }
    }

    [Serializable]
    public struct Keyframe
    {
        [SerializeField] float m_Time;
        [SerializeField] float m_Value;
        [SerializeField] float m_InTangent;
        [SerializeField] float m_OutTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Curve;

        public AnimationCurve(params Keyframe[] keys) { m_Curve = keys ?? new Keyframe[0]; }
        public AnimationCurve() : this(new Keyframe[0]) { }

        public int length { get { return m_Curve.Length; } }
        public Keyframe this[int index] { get { return m_Curve[index]; } }

        // Hermite interpolation between the keys around time; clamped outside them.
        public float Evaluate(float time)
        {
            if (m_Curve.Length == 0)
                return 0f;
            if (time <= m_Curve[0].time)
                return m_Curve[0].value;
            var last = m_Curve[m_Curve.Length - 1];
            if (time >= last.time)
                return last.value;
            var i = 1;
            while (m_Curve[i].time < time)
                i++;
            var a = m_Curve[i - 1];
            var b = m_Curve[i];
            var span = b.time - a.time;
            if (span <= 0f)
                return b.value;
            var t = (time - a.time) / span;
            var t2 = t * t;
            var t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * span * a.outTangent
                + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * span * b.inTangent;
        }
    }
}
