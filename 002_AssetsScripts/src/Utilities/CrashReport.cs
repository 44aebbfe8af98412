/*
 * Starts crash reporting with the inspector key, a version string and a user ID. The user ID joins
 * the device model, the device name and the player's unique ID.
 */
using UnityEngine;
using UnityEngine.CrashLog;

namespace Assets.Scripts.Utilities
{

    public class CrashReport : MonoBehaviour
    {
        [SerializeField]
        private string guid;
        /// <summary>
        /// Static, so only the first instance in a run initialises, and later instances return at
        /// once.
        /// </summary>
        private static bool started;

        private void Awake()
        {
            if (started)
            {
                return;
            }

            started = true;

            string UUID = UniquePlayerID.GetID();
            string deviceID =
                SystemInfo.deviceModel + ":" +
                SystemInfo.deviceName;
            string UID = deviceID + " - " + UUID;

            // Debug builds append "-dev" to the application version.
            string version = Application.version + (Debug.isDebugBuild ? "-dev" : string.Empty);

            CrashLog.CrashReporting.Init(guid, version, UID);
        }
    }
}
