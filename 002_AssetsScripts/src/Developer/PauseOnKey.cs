using UnityEngine;

namespace Assets.Scripts.Developer
{
    public class PauseOnKey : MonoBehaviour 
    {
        [SerializeField]
        private KeyCode key;

        // Use this for initialization
        void Start () 
        {
            // Disabled in release player builds; in the editor it stays on even for non-debug
            // builds.
            enabled = Debug.isDebugBuild || Application.isEditor;
        }

        // Update is called once per frame
        void Update () 
        {
            // GetKey fires on every frame the key is held, not only on the press.
            if(Input.GetKey(key))
            {
                Debug.Break();
            }
        }
    }
}
