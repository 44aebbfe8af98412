using Assets.Scripts.Restrictions;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    /// <summary>
    /// A restriction set up in the inspector, checked on demand.
    /// </summary>
    public class RestrictionTrigger : MonoBehaviour
    {
        [SerializeField]
        private RestrictionCheck restriction;

        public bool Check()
        {
            return restriction.Passed;
        }
    }
}
