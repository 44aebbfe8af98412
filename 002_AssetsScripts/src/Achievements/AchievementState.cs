/*
 * Base asset for one step of an achievement: each subclass reports whether its goal is met, how
 * far along it is as a fraction and as text, and which event signals progress, while the reward
 * amount is serialized here.
 */
using System;
using Assets.Scripts.Utilities;
using Dorlezo.Achievements;
using Dorlezo.Managers;
using UnityEngine;

namespace Assets.Scripts.Achievements
{
    public abstract class AchievementState : SerializableObject, IAchievementState
    {
        [SerializeField] private int reward;

        public abstract event Action OnProgress;
        public abstract string GoalText { get; }   
        public abstract float Progress { get; }
        public abstract string ProgressText { get; }

        public int Reward { get { return reward; } }

        public GameManager Game { protected get; set; }

        public abstract bool Evaluate();

        public virtual void Start()
        {
            
        }
    }
}
