/*
 * Opens an inspector-set URL through Application.OpenURL whenever Launch is invoked.
 */
using UnityEngine;

namespace Assets.Scripts.Internet
{
    public class OpenURL : MonoBehaviour
    {
        [SerializeField]
        private string url;

        public void Launch()
        {
            Application.OpenURL(url);
        }
    }
}
