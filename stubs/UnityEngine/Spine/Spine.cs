// Stand-in for the Spine runtime (spine-csharp, Esoteric Software): skeleton data, skeletons, bones,
// animations with their events, and the animation state. Nothing is drawn: the state plays the
// animations set on it in time, raising Start and End as an animation is set and replaced, Event as
// the play time passes each of its events, and Complete as it reaches its end (each loop when looping).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class Event
    {
        public Event(EventData data)
        {
            Data = data;
        }

        public EventData Data { get; private set; }
    }

    public class Animation
    {
        internal readonly List<KeyValuePair<float, EventData>> m_Events;

        public Animation(string name, float duration, List<KeyValuePair<float, EventData>> events)
        {
            Name = name;
            Duration = duration;
            m_Events = events ?? new List<KeyValuePair<float, EventData>>();
        }

        public string Name { get; private set; }
        public float Duration { get; private set; }
    }

    public class Bone
    {
        // Read as a field by the scripts; it holds the bone's setup position.
        public float worldX;

        public Bone(string name, float x, float y, float rotation)
        {
            Name = name;
            worldX = x;
            WorldY = y;
            WorldRotation = rotation;
        }

        public string Name { get; private set; }
        public float WorldY { get; private set; }
        public float WorldRotation { get; private set; }
    }

    public partial class SkeletonData
    {
        internal readonly List<Bone> m_Bones = new List<Bone>();

        public SkeletonData(string name)
        {
            Name = name;
            Animations = new List<Animation>();
        }

        public string Name { get; private set; }
        public List<Animation> Animations { get; private set; }

        public Animation FindAnimation(string animationName)
        {
            return Animations.FirstOrDefault(a => a.Name == animationName);
        }
    }

    public class AnimationStateData
    {
        public AnimationStateData(SkeletonData skeletonData)
        {
            SkeletonData = skeletonData;
        }

        public SkeletonData SkeletonData { get; private set; }
    }

    public partial class Skeleton
    {
        private readonly List<Bone> m_Bones;
        private string m_Skin;

        public Skeleton(SkeletonData data)
        {
            Data = data;
            m_Bones = data.m_Bones.Select(b => new Bone(b.Name, b.worldX, b.WorldY, b.WorldRotation)).ToList();
            R = G = B = A = 1f;
        }

        public SkeletonData Data { get; private set; }
        public float R { get; set; }
        public float G { get; set; }
        public float B { get; set; }
        public float A { get; set; }

        public void SetSkin(string skinName)
        {
            // Only the name is kept, with no check that it exists; Spine's SetSkin(string) throws
            // an ArgumentException when the skeleton data has no skin of that name.
            m_Skin = skinName;
        }

        public Bone FindBone(string boneName)
        {
            return m_Bones.FirstOrDefault(b => b.Name == boneName);
        }

        public override string ToString()
        {
            return Data.Name + (m_Skin != null ? " (" + m_Skin + ")" : "");
        }
    }

    public class TrackEntry
    {
        internal bool m_Updated;
        internal float m_Time;

        internal TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
        }

        public Animation Animation { get; private set; }
        public bool Loop { get; private set; }

        public float EndTime
        {
            get { return Animation.Duration; }
        }
    }

    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);
        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        // The length of an animation that the skeleton's data does not hold (placeholder art).
        private const float PlaceholderDuration = 1f;

        private readonly List<TrackEntry> m_Tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data)
        {
            Data = data;
            TimeScale = 1f;
        }

        public event StartEndDelegate Start;
        public event StartEndDelegate End;
        public event EventDelegate Event;
        public event CompleteDelegate Complete;

        public AnimationStateData Data { get; private set; }
        public float TimeScale { get; set; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // A name the skeleton data lacks gives a new one-second animation with no events,
            // unlike Spine, which throws an ArgumentException naming the animation that was not
            // found.
            var animation = Data.SkeletonData.FindAnimation(animationName)
                ?? new Animation(animationName, PlaceholderDuration, null);
            return SetAnimation(trackIndex, animation, loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null)
                throw new ArgumentNullException("animation");
            while (m_Tracks.Count <= trackIndex)
                m_Tracks.Add(null);
            if (m_Tracks[trackIndex] != null && End != null)
                End(this, trackIndex);
            var entry = new TrackEntry(animation, loop);
            m_Tracks[trackIndex] = entry;
            if (Start != null)
                Start(this, trackIndex);
            return entry;
        }

        /// <summary>
        /// Internal in this stub, though Spine's AnimationState.GetCurrent is public; only code in
        /// the same assembly, such as SkeletonAnimation.AnimationName, can read a track's entry.
        /// </summary>
        internal TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < m_Tracks.Count ? m_Tracks[trackIndex] : null;
        }

        // Plays each track on by delta seconds (times TimeScale). A handler may set another animation;
        // the replaced one raises nothing more.
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (var i = 0; i < m_Tracks.Count; i++)
            {
                var entry = m_Tracks[i];
                if (entry == null)
                    continue;
                var from = entry.m_Time;
                var to = from + delta;
                var first = !entry.m_Updated;
                entry.m_Updated = true;
                entry.m_Time = to;
                var duration = entry.Animation.Duration;
                if (duration <= 0f)
                {
                    if ((first || entry.Loop) && Complete != null)
                        Complete(this, i, 1);
                    continue;
                }
                var lastLoop = entry.Loop ? (int)(to / duration) : 0;
                for (var loop = (int)(from / duration); loop <= lastLoop; loop++)
                {
                    foreach (var timed in entry.Animation.m_Events)
                    {
                        var at = loop * duration + timed.Key;
                        if ((at > from || (first && at == from)) && at <= to && Event != null)
                        {
                            Event(this, i, new Event(timed.Value));
                            if (m_Tracks[i] != entry)
                                break;
                        }
                    }
                    if (m_Tracks[i] != entry)
                        break;
                    var end = (loop + 1) * duration;
                    if (end > from && end <= to && Complete != null)
                    {
                        Complete(this, i, loop + 1);
                        if (m_Tracks[i] != entry)
                            break;
                    }
                }
            }
        }

        // The names of the animations playing, one per track.
        public override string ToString()
        {
            var names = m_Tracks.Where(t => t != null).Select(t => t.Animation.Name).ToArray();
            return names.Length == 0 ? "<none>" : string.Join(", ", names);
        }
    }
}
