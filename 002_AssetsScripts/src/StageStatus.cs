/*
 * Exposes the latest-awakened instance globally and plays an Animator trigger named after an enemy
 * type to show a stage banner.
 */
using UnityEngine;
using Dorlezo.Enemies;
using Vexe.Runtime.Types;

namespace Assets.Scripts
{
    public class StageStatus : MonoBehaviour
    {
        //Singleton to stage status
        public static StageStatus Instance
        {
            get;
            private set;
        }

        Animator m_animator;

        void Awake()
        {
            // A later instance's Awake replaces the earlier one.
            Instance = this;

            m_animator = GetComponent<Animator>();
        }

        public void showBanner(EnemyType type)
        {
            // The trigger name is the enum value's text, so the Animator needs a parameter of
            // exactly that name.
            m_animator.SetTrigger(type.ToString());
        }
    }
}
