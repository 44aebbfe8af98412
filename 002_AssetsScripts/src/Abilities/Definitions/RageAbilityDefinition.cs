/*
 * Ability asset for Rage that supplies its own default saved data and builds Rage instances, which
 * always receive RageData.
 */
using System;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.PlayerAbilities;
using Dorlezo.PlayerAbilities.Abilities.Activated;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Abilities.Definitions
{
	[CreateAssetMenu(menuName = "Data/Abilities/Rage")]
	public class RageAbilityDefinition : AbilityDefinition, IAbilityDefinition
	{
		AbilityData IAbilityDefinition.DefaultData { get { return new RageData(DateTime.MaxValue, 1, AbilityState.Available); } }
	    public override PlayerAbility createInstance(AbilityData data)
	    {
            // RageData is used as is; any other ability data is first wrapped by the RageData
            // constructor that takes it.
            if (data is RageData)
            {
                var rageData = (RageData)data;
                return new Rage(this, rageData);
            }
            return new Rage(this, new RageData(data));
	    }
	}
}
