/*
 * While its object is active, calls the game's Save and then flushes PlayerPrefs once every
 * `seconds` of scaled time.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public class Autosave : MonoBehaviour
    {
        [SerializeField]
        private float seconds;

        private void OnEnable()
        {
            // Each enable starts a fresh timer, so the first save comes a full interval after
            // enabling.
            StartCoroutine(Timer());
        }

        private IEnumerator Timer()
        {
            while (gameObject.activeInHierarchy)
            {
                yield return new WaitForSeconds(seconds);
                GameManager.Instance.Save();
                PlayerPrefs.Save();
            }
        }
    }
}
