/*
 * Shows one reward in the UI. It creates a live reward from a definition, sets its large icon
 * once, and keeps the text label in step with the reward's readable name.
 */
using Assets.Scripts.Items;
using Assets.Scripts.Rewards;
using Dorlezo.Rewards;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts {
    public class RewardSlot : MonoBehaviour {
        #region Inspector
        
        [SerializeField]
        private Image  m_icon;

        [SerializeField]
        private Text   m_value;

        #endregion

        private Reward reward;

        public void setReward(IRewardDefinition definition) {
            // The cast throws if the definition is not a RewardDefinition, which holds the sprite
            // lookup used below.
            var scriptDef = (RewardDefinition) definition;

            reward = definition.CreateReward(new RewardData(false));

            m_icon.sprite = scriptDef.GetBigSprite(reward);

            reward.OnValueChanged.Event += updateDisplay;
            // Called once here so the label is filled before the first change event.
            updateDisplay();
        }

        private void updateDisplay() { m_value.text = reward.ReadableName; }
    }
}
