/*
 * Drives one bool parameter of the sibling Animator, named in the inspector, through a single Set
 * call.
 */
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    [RequireComponent(typeof(Animator))]
    public class AnimatorToggle : MonoBehaviour
    {
        [SerializeField]
        private string parameter;

        private Animator anim;

        private void Awake()
        {
            anim = GetComponent<Animator>();
        }

        public void Set(bool value)
        {
            anim.SetBool(parameter, value);
        }
    }
}
