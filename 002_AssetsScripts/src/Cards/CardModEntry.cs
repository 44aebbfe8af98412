/*
 * Serializable wrapper around a UI Text. Its write-only Item property sets the text shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Cards
{
    [System.Serializable]
    public class CardModEntry
    {
        [SerializeField]
        private Text item;

        public string Item
        {
            set
            {
                item.text = value;
            }
        }
    }
}
