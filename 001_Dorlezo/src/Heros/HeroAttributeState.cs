/*
 * Stores per-attribute unlocked and dead flags; Default returns a new locked, alive instance on
 * every access.
 */
using Dorlezo.Util.Store;

namespace Dorlezo.Heros
{
	public class HeroAttributeState
	{
		public HeroAttributeState()
		{
		}

		public bool Unlocked { get; set; }
		public bool Dead { get; set; }

		public static HeroAttributeState Default
		{
			get { return new HeroAttributeState() { Unlocked = false, Dead = false }; }
		}
	}
}
