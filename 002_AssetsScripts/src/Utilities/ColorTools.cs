using UnityEngine;

namespace Assets.Scripts.Utilities
{
	public static class ColorTools {	    
		/// <summary>
		/// Sum of absolute channel differences including alpha, from 0 for equal colours up to 4.
		/// </summary>
		public static float Difference(Color a, Color b)
		{
			float lum = 0;
			lum += (Mathf.Abs(a.r - b.r));
			lum += (Mathf.Abs(a.g - b.g));
			lum += (Mathf.Abs(a.b - b.b));
			lum += (Mathf.Abs(a.a - b.a));
			return lum;
		}
	}
}
