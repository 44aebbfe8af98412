// Stand-in for spine-unity (Esoteric Software): the skeleton data asset, the skeleton renderer and
// animation components, the bone follower and the inspector attributes. Nothing is drawn: a
// SkeletonAnimation builds its skeleton and animation state from its data asset on Reset (and Awake)
// and plays the state on by the frame time in each Update.
//
// The scripts name these types both with `using Spine.Unity;` and without any using (as the older
// spine-unity had them), so the ones named that way stand in the global namespace, where both kinds of
// file find them, and Spine.Unity holds the bone follower.
using System;
using System.Collections.Generic;
using System.Linq;
using Spine;
using UnityEngine;

// The exported skeleton, in the stand-in's own form: its animations (length in seconds, events by
// time) and its bones' setup positions. Given by a data asset file like any other.
public class SkeletonDataAsset : ScriptableObject
{
    [Serializable]
    public class EventEntry
    {
        public string name;
        public float time;
    }

    [Serializable]
    public class AnimationEntry
    {
        public string name;
        public float duration;
        public EventEntry[] events;
    }

    [Serializable]
    public class BoneEntry
    {
        public string name;
        public float x;
        public float y;
        public float rotation;
    }

    public AnimationEntry[] animations;
    public BoneEntry[] bones;

    private SkeletonData m_SkeletonData;
    private AnimationStateData m_StateData;

    public SkeletonData GetSkeletonData(bool quiet)
    {
        if (m_SkeletonData != null)
            return m_SkeletonData;
        var data = new SkeletonData(name);
        foreach (var entry in animations ?? new AnimationEntry[0])
        {
            var events = (entry.events ?? new EventEntry[0])
                .Select(e => new KeyValuePair<float, EventData>(e.time, new EventData(e.name))).ToList();
            data.Animations.Add(new Spine.Animation(entry.name, entry.duration, events));
        }
        foreach (var bone in bones ?? new BoneEntry[0])
            data.m_Bones.Add(new Bone(bone.name, bone.x, bone.y, bone.rotation));
        return m_SkeletonData = data;
    }

    public AnimationStateData GetAnimationStateData()
    {
        return m_StateData ?? (m_StateData = new AnimationStateData(GetSkeletonData(false)));
    }
}

public class SkeletonRenderer : MonoBehaviour
{
    public delegate void SkeletonRendererDelegate(SkeletonRenderer skeletonRenderer);

    public SkeletonDataAsset skeletonDataAsset;
    [NonSerialized] public Skeleton skeleton;

    public event SkeletonRendererDelegate OnReset;

    public Skeleton Skeleton
    {
        get { return skeleton; }
    }

    public virtual void Awake()
    {
        Reset();
    }

    // Builds a new skeleton from the data asset (none without one), then raises OnReset.
    public virtual void Reset()
    {
        BuildSkeleton();
        RaiseReset();
    }

    protected void BuildSkeleton()
    {
        skeleton = skeletonDataAsset != null ? new Skeleton(skeletonDataAsset.GetSkeletonData(false)) : null;
    }

    protected void RaiseReset()
    {
        if (skeleton != null && OnReset != null)
            OnReset(this);
    }
}

public class SkeletonAnimation : SkeletonRenderer
{
    [NonSerialized] public Spine.AnimationState state;
    [SerializeField] private string _animationName;
    public bool loop;

    // The animation on track 0; setting it plays it (looping as loop says) once there is a state.
    public string AnimationName
    {
        get
        {
            var current = state != null ? state.GetCurrent(0) : null;
            return state == null ? _animationName : current != null ? current.Animation.Name : null;
        }
        set
        {
            _animationName = value;
            if (state != null && !string.IsNullOrEmpty(value))
                state.SetAnimation(0, value, loop);
        }
    }

    // A reset also makes a new animation state, playing AnimationName, before OnReset is raised.
    public override void Reset()
    {
        BuildSkeleton();
        state = skeleton != null ? new Spine.AnimationState(skeletonDataAsset.GetAnimationStateData()) : null;
        if (state != null && !string.IsNullOrEmpty(_animationName))
            state.SetAnimation(0, _animationName, loop);
        RaiseReset();
    }

    protected virtual void Update()
    {
        if (state != null)
            state.Update(Time.deltaTime);
    }
}

public class SpineAttributeBase : PropertyAttribute
{
    public string dataField = "";
    public string startsWith = "";
    public bool includeNone = true;
    public bool fallbackToTextField;
}

public class SpineAnimation : SpineAttributeBase
{
    public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false)
    {
        this.startsWith = startsWith;
        this.dataField = dataField;
        this.includeNone = includeNone;
        this.fallbackToTextField = fallbackToTextField;
    }
}

public class SpineSkin : SpineAttributeBase
{
    public SpineSkin(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false)
    {
        this.startsWith = startsWith;
        this.dataField = dataField;
        this.includeNone = includeNone;
        this.fallbackToTextField = fallbackToTextField;
    }
}

public class SpineSlot : SpineAttributeBase
{
    public bool containsBoundingBoxes;

    public SpineSlot(string startsWith = "", string dataField = "", bool containsBoundingBoxes = false, bool includeNone = true, bool fallbackToTextField = false)
    {
        this.startsWith = startsWith;
        this.dataField = dataField;
        this.containsBoundingBoxes = containsBoundingBoxes;
        this.includeNone = includeNone;
        this.fallbackToTextField = fallbackToTextField;
    }
}

namespace Spine.Unity
{
    // Keeps its object on a bone of the skeleton.
    public class BoneFollower : MonoBehaviour
    {
        public SkeletonRenderer skeletonRenderer;
        public string boneName;

        public void DoUpdate()
        {
            if (skeletonRenderer == null || skeletonRenderer.skeleton == null)
                return;
            var bone = skeletonRenderer.skeleton.FindBone(boneName);
            if (bone != null)
                transform.position = skeletonRenderer.transform.TransformPoint(bone.worldX, bone.WorldY, 0f);
        }

        private void LateUpdate()
        {
            DoUpdate();
        }
    }
}
