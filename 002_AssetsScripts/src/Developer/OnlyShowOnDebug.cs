/*
 * Hides its object outside debug builds: at Awake when setOnAwake is set, and again on each enable
 * when maintainClosed is set. In debug builds SetActive(true) leaves the object as it is.
 */
using UnityEngine;

namespace Assets.Scripts.Developer
{
    public class OnlyShowOnDebug : MonoBehaviour 
    {
        [SerializeField]
        private bool setOnAwake;
        [SerializeField]
        private bool maintainClosed;

        // Use this for initialization
        void Awake () 
        {
            if(setOnAwake)
            {
                gameObject.SetActive(Debug.isDebugBuild);
            }
        }

        void OnEnable() 
        {        
            if (maintainClosed && gameObject.activeInHierarchy)
            {
                gameObject.SetActive(Debug.isDebugBuild);
            }
        }
    }
}
