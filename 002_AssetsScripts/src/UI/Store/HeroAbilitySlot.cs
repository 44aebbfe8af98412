/*
 * Fills one ability row of a hero's store page with icon, title, description and level-requirement
 * label. A locked ability shows the requirement label and tints the icon with lockedColor. An
 * unlocked one hides the label and uses unlockedColor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Store {
    public class HeroAbilitySlot : MonoBehaviour {

        [SerializeField] protected Image m_icon;
        [SerializeField] protected Text m_title;
        [SerializeField] protected Text m_description;
        [SerializeField] protected Text m_level_req;
        [SerializeField] private Color lockedColor;
        [SerializeField] private Color unlockedColor;
        [SerializeField] protected RectTransform m_level_transform;

        public void setHeroData(Sprite icon, string title, string desc, int level_req, bool unlocked) {
            m_icon.sprite = icon;
            m_title.text = title;
            m_description.text = desc;
            m_level_req.text = "Level " + level_req;
            m_level_transform.gameObject.SetActive(!unlocked);
            m_icon.color = unlocked ? unlockedColor : lockedColor;
        }
    }
}
