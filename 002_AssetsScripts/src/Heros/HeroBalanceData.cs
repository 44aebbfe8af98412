/*
 * Asset holding the hero cost multiplier as a serialized big rational, read as a double through
 * CostMultiplier. OnValidate makes it check itself whenever the asset is edited in the inspector.
 */
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Properties;
using Dorlezo.GameMath;
using Dorlezo.Heros;
using UnityEngine;

namespace Assets.Scripts.Heros
{
    [CreateAssetMenu(menuName = "Data/Heros/Balance")]
    public class HeroBalanceData : SerializableObject, IHeroBalanceData
    {
        [SerializeField]
        private UnityBigRational costMultiplier;

        public double CostMultiplier
        {
            get { return costMultiplier.ToBigRational(); }
        }

        private void OnValidate()
        {
            costMultiplier.Validate();
        }
    }
}
