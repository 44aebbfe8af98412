/*
 * Links one hero attribute definition to its persisted state and manages the registry modifier
 * that the definition's Modification produces. Apply registers the modifier and keeps the handle,
 * and Die and resetAttribute remove that handle from the modified value. The constructor applies
 * the modifier at once for attributes that are already unlocked and alive.
 */
using Dorlezo.Managers;
using Dorlezo.Balance;
using Dorlezo.Util;
using System.Globalization;

namespace Dorlezo.Heros.Attributes
{
	public class HeroAttribute
	{
		private RegistryValueModifier modifier;

		internal HeroAttribute(HeroAttributeDefinition definition, HeroAttributeState state)
		{
			Definition = definition;
			State = state;

			if (state.Unlocked && !state.Dead)
				Apply();
		}

		public string Description
		{
			get
			{
				// Tap bumps take priority over damage multipliers, which take priority over the
				// generic modification text; for example, a multiplier of 1.25 is shown as a 25
				// percent damage increase.
				if (Definition.TapDamageBump > 0.001f)
					return Definition.TapDamageBump.ToString("P1") + " All Hero DPS to Tap Damage";
				else if (Definition.DamageMultiplier > 1.01)
				{
					NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;
					nfi.PercentGroupSeparator = " ";
					return "+" + (Definition.DamageMultiplier - 1).ToString("P0", nfi) + " Damage";
				}

				return Definition.Modification.ReadableName + " " + Definition.Modification.ReadableChange();
			}
		}

		public bool IsUnlocked { get { return State.Unlocked; } }

		private HeroAttributeState State { get; set; }

		public HeroAttributeDefinition Definition { get; private set; }

		internal void unlockAttribute()
		{
			Assert.False(State.Unlocked);
			State.Unlocked = true;

			Apply();
		}

		private void Apply()
		{
			modifier = Definition.Modification.Apply();
		}

		internal void Die()
		{
			State.Dead = true;
			Definition.Modification.LoadValue().RemoveModifier(modifier);
		}

		internal void Revive()
		{
			Assert.True(State.Dead);
			State.Dead = false;

			if (State.Unlocked)
				Apply();
		}

		internal void resetAttribute()
		{
			Definition.Modification.LoadValue().RemoveModifier(modifier);
			// Clears only Unlocked; Dead is left unchanged.
			State.Unlocked = false;
		}
	}
}
