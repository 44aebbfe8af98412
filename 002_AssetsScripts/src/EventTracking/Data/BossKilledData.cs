using Dorlezo.EventTracking.Triggers;
using UnityEngine;

namespace Assets.Scripts.EventTracking.Data
{
    /// <summary>
    /// The data define the parameters for a trigger to active when a boss enemy is killed.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Events/Boss Killed", fileName = "On Boss Killed")]
    public class BossKilledData : EventTriggerData, IBossKilledData
    {
    }
}
