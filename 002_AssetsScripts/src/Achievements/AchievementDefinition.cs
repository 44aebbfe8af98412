/*
 * Achievement asset holding display text, an icon and an ordered list of state assets; StartStates
 * must run before the states are evaluated, since some states look up their managers in Start.
 */
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Extensions;
using Dorlezo.Achievements;
using Dorlezo.GameMath;
using UnityEngine;

namespace Assets.Scripts.Achievements
{
	[CreateAssetMenu(menuName = "Data/Achievement")]
	public class AchievementDefinition : SerializableObject, IAchievementDefinition
	{
		[SerializeField] string serializationName;
		[SerializeField] string description;
		[SerializeField] Sprite icon;
		[SerializeField] AchievementState[] states;

		public string SerializationName { get { return serializationName; } }
		public string Description { get { return description; } }
		/// <summary>
		/// The serialized AchievementState array is returned directly and is seen through the
		/// interface by array covariance.
		/// </summary>
		public IAchievementState[] States { get { return states; } }
		public Sprite Icon { get { return icon; } }

		public void StartStates()
		{
			foreach (var state in states)
			{
				state.Start();
			}
		}
	}
}
