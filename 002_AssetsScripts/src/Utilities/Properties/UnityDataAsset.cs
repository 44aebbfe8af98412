using UnityEngine;

namespace Assets.Scripts.Utilities.Properties
{
    /// <summary>
    /// A Unity data asset that the engine-free registry can carry as a data-asset value.
    /// </summary>
    public abstract class UnityDataAsset : ScriptableObject, Dorlezo.Balance.ValueTypes.DataAsset
    {
    }
}
