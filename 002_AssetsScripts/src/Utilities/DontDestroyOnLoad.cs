/*
 * Keeps its GameObject alive across scene loads from Awake on.
 */
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public class DontDestroyOnLoad : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
