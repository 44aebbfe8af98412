/*
 * Blocks play when the server reports a version newer than the installed app. Awake parses the
 * app's version once. receiveData takes the server version, or the last saved one when none
 * arrives, then saves it and compares. A newer server version shows the blocker screen and freezes
 * time.
 */
using NordeVex.Encryption;
using System;
using UnityEngine;

namespace NordeVex.Versions
{
	public class ForceUpdate : MonoBehaviour
	{
		private const string VERSION_KEY = "GameVersion";
		private static Version version;

		[SerializeField]
		private GameObject blockerScreen;
		[SerializeField]
		private float timeout;

		public bool IsValid { get; private set; }
		public bool IsLoading { get; private set; }
		public static ForceUpdate Instance  { get; private set; }
		private Version m_version;

		private void Awake()
		{
			// A copy from a later load of the scene stays in that scene and does not persist.
			if (Instance != null) return;
			Instance = this;
			Debug.Log("(Version) App Version: " + Application.version);
			version = new Version(Application.version);
			DontDestroyOnLoad(gameObject);
		}

		private void SaveVersion(Version version)
		{
			if(version == null)
			{
				Debug.LogError("Version null, skipping");
				return;
			}
			Debug.Log("Saving " + version);
			Encryption.Encryption.WriteEncrypted(VERSION_KEY, version.ToString());
		}

		private Version GetLastServerVersion()
		{
			try
			{
				// With no stored value, or one that fails to parse, the app's own version is
				// returned, which compares as equal and so counts as valid.
				string vstring = Encryption.Encryption.ReadEncrypted<string>(VERSION_KEY);
				if(vstring == null)
					return version;
				return new Version(vstring);
			}
			catch (Exception e)
			{
				Debug.LogError("Unable to get last server version:");
				Debug.LogException(e);
				return version;
			}
		}

		/// <summary>
		/// Recieves data, returns true if the game can continue (false if ForceUpdated)
		/// </summary>
		public bool receiveData(Version v)
		{
			if(v == null)
			{
				m_version = GetLastServerVersion();	
			}else
			{
				m_version = v;
			}
			return EnforceValidity();
		}

		private bool EnforceValidity()
		{
			SaveVersion(m_version);
			if(m_version == null)
			{
				IsValid = true;
				return true;
			}
			// System.Version compares part by part: a server version of 1.2.0 against app 1.1.5
			// locks the game, while 1.1.5 against 1.1.5 does not.
			if(m_version > version)
			{
				IsValid = false;
				LockGame();
			}
			else
			{
				IsValid = true;
			}
			return IsValid;
		}

		private void LockGame()
		{
			blockerScreen.SetActive(true);
			Time.timeScale = 0;
		}
	}

}
