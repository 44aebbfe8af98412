using UnityEngine;

namespace NordeVex.Versions
{
    /// <summary>
    /// Keeps the app version the saves were last written by, so a start after an update knows
    /// which version it is porting the saves from.
    /// </summary>
    public static class VersionPorter
    {
        private const string KEY = "SaveVersion";

        public static string PreviousVersion { get; private set; }

        public static void Register()
        {
            PreviousVersion = Encryption.Encryption.ReadEncrypted<string>(KEY);
            if (PreviousVersion != Application.version)
            {
                Debug.Log("(Version) Saves from " + (PreviousVersion ?? "a fresh install") + " now on " + Application.version);
                Encryption.Encryption.WriteEncrypted(KEY, Application.version);
            }
        }
    }
}
