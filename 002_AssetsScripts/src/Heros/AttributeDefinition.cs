/*
 * Serializable hero attribute entry holding a name, a modification, its required level and
 * tap-damage values, exposed through read-only properties. Icon and IsValid are both derived from
 * the modification.
 */
using Assets.Scripts.Balance;
using Dorlezo.Heros.Attributes;
using UnityEngine;

namespace Assets.Scripts.Heros
{
    [System.Serializable]
    public class AttributeDefinition : HeroAttributeDefinition
    {
        [SerializeField]
        private string attributeName;

        [SerializeField]
        private ModificationDefinition modification;

        [SerializeField]
        private int levelRequired;

        [SerializeField]
        private float tapDamageBump;

		/// <summary>
		/// Defaults to 1, so an entry left untouched in the inspector does not scale damage.
		/// </summary>
		[SerializeField]
		private float damageMultiplier = 1.0f;

        public string Name
        {
            get { return attributeName; }
        }

		public float DamageMultiplier
		{
			get {
				if(damageMultiplier > 5.0f)
					return damageMultiplier + 1.0f;
				else
					return damageMultiplier;
			}
		}

        public float TapDamageBump
        {
            get { return tapDamageBump; }
        }

        public Dorlezo.Balance.IModifierDefinition Modification
        {
            get { return modification; }
        }

        public Sprite Icon
        {
            get { return modification.Icon; }
        }

        public bool IsValid
        {
            get { return modification != null && modification.IsValid; }
        }

        public int LevelRequired
        {
            get { return levelRequired; }
        }
    }
}
