/*
 * Lightbox that shows prestige bonuses. At opening, the prestige button is enabled or disabled by
 * a restriction check. Every frame while shown, it fills the hero, level, team and total texts
 * from GameManager's prestige rewards.
 */
using UnityEngine;
using Dorlezo.Util;
using UnityEngine.UI;
using Assets.Scripts.Utilities;

namespace Assets.Scripts.Lightbox.Objects
{
    public class PrestigeMenu : LightboxObject
    {

        [SerializeField]
        private Text m_hero_bonus_display;

        [SerializeField]
        private Text m_level_bonus_display;

        [SerializeField]
        private Text m_team_bonus_display;

        [SerializeField]
        private Text m_total_display;

        [SerializeField]
        private Button prestige;

        [SerializeField]
        private RestrictionTrigger triggerCheck;

        protected override void opening()
        {
            base.opening();
            // Checked only at opening, not on each frame.
            prestige.interactable = triggerCheck.Check();
        }



        protected override void Update()
        {
            // Returns before base.Update so rewards are not computed while hidden.
            if (!Root.gameObject.activeInHierarchy)
            {
                return;
            }

            base.Update();

            PrestigeRewards rewards = GameManager.Instance.getPrestigeRewards();

            m_hero_bonus_display.text = rewards.HeroBonus.ToReadable(4, 2, string.Empty, false);
            m_level_bonus_display.text = rewards.LevelBonus.ToReadable(4, 2, string.Empty, false);
            // The team bonus shows 0 unless the team is full.
            m_team_bonus_display.text = rewards.IsFullTeam ? rewards.TeamBonus.ToReadable(4, 2, string.Empty, false) : 0.ToString();
            m_total_display.text = rewards.Total.ToReadable(4, 2, string.Empty, false);
        }

    }
}
