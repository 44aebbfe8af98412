/*
 * Asset holding a list of build settings, each a device filter and texture compression pair.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.BuildData
{
	[Serializable]
	[CreateAssetMenu(menuName = "BuildData/BuildSettings")]
	public class BuildData :ScriptableObject
	{
		public BuildSetting[] buildSettings;
	}
}
