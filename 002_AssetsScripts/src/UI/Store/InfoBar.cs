/*
 * Fills a fixed set of info slots from InfoEntry values. A null entry hides its slot. Otherwise
 * the slot shows the entry's text and, where the slot has them, its icon and title. An entry holds
 * either text with an icon or a title with text, as set by its two constructors.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Store
{
    public class InfoBar : MonoBehaviour
    {

        [SerializeField] private InfoSlot[] slots;

        public void SetSlot(int id, InfoEntry entry) {
            // id must be a valid index into slots, otherwise this throws.
            var slot = slots[id];

            if (entry == null) {
                slot.slot.SetActive(false);
                return;
            }

            slot.slot.SetActive(true);
            slot.text.text = entry.Text;

            // Icon and title widgets are optional. An entry built without an icon or title writes
            // null into whichever of these the slot has.
            if (slot.icon != null) { slot.icon.sprite = entry.Icon; }
            if (slot.title != null) { slot.title.text = entry.Title; }
        }

    }

    [System.Serializable]
    public class InfoEntry
    {
        public string Title { get; private set; }
        public string Text { get; private set; }
        public Sprite Icon { get; private set; }

        public InfoEntry(string text, Sprite icon) {
            Text = text;
            Icon = icon;
        }

        public InfoEntry(string title, string text) {
            Text = text;
            Title = title;
        }

    }

    [System.Serializable]
    public class InfoSlot
    {
        public GameObject slot;
        public Image icon;
        public Text title;
        public Text text;
    }

}
