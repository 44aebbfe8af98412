/*
 * Manager data listing the reward-type assets set in the inspector.
 */
using Assets.Scripts.Management;
using Dorlezo.IDs;
using Dorlezo.Management;
using UnityEngine;
using Dorlezo.Rewards;

namespace Assets.Scripts.Rewards {
    public class RewardManagerData : ManagerData, IRewardManagerData {
        #region Inspector

        [SerializeField]
        private RewardTypeDefinition[] types;
        
        #endregion

        /// <summary>
        /// Returns the stored array itself through array covariance, so writing an element that is
        /// not a RewardTypeDefinition into it throws ArrayTypeMismatchException.
        /// </summary>
        public IRewardTypeDefinition[] Types { get { return types; } }
    }
}
