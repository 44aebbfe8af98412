/*
 * Serializable pair of a target device filter and a texture compression mode, exposed read-only;
 * both enums are nested, so outside code names them as BuildSetting.DeviceFilterMode and
 * BuildSetting.TextureCompressionMode.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.BuildData
{
	[Serializable]
	public class BuildSetting
	{
		public enum DeviceFilterMode { X86, ARM, FAT }
		public enum TextureCompressionMode { DXT, PVRTC, ATC, ETC2 }

		[SerializeField] DeviceFilterMode targetDeviceFilter;
		[SerializeField] TextureCompressionMode textureCompression;

		public DeviceFilterMode TargetDeviceFilter { get { return targetDeviceFilter; } }
		public TextureCompressionMode TextureCompression { get { return textureCompression; } }
	}
}
