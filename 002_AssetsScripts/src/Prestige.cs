using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts
{
    /// <summary>
    /// A temporary class that should be invoked by UI buttons to manage prestiging.
    /// </summary>
    public class Prestige : MonoBehaviour
    {
        /// <summary>
        /// Event should fire when a prestige occurs.
        /// </summary>
        [SerializeField]
        private UnityEvent OnPrestige;

        /// <summary>
        /// Cause the prestige to occur.
        /// </summary>
        public void RaiseOnPrestige()
        {
            // Listeners are wired up in the Inspector.
            OnPrestige.Invoke();
        }
    }
}
