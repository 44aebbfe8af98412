using UnityEngine;

namespace Assets.Scripts.Utilities
{
	/// <summary>
	/// Sums the absolute channel differences, alpha included, so channels in 0–1 give a result from
	/// 0 to 4; opaque red against opaque black gives 1.
	/// </summary>
	public static class ColorTools {	    
		public static float Difference(Color a, Color b)
		{
			float difference = 0;
			difference += (Mathf.Abs(a.r - b.r));
			difference += (Mathf.Abs(a.g - b.g));
			difference += (Mathf.Abs(a.b - b.b));
			difference += (Mathf.Abs(a.a - b.a));
			return difference;
		}
	}
}
