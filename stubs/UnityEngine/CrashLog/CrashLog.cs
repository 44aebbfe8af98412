// Stand-in for Unity Performance Reporting (UnityEngine.CrashLog): crash reporting is started in name
// only, printed to the log; nothing is sent. The script calls it as CrashLog.CrashReporting, so the
// namespace holds a CrashLog class with CrashReporting inside.
namespace UnityEngine.CrashLog
{
    public static class CrashLog
    {
        public static class CrashReporting
        {
            public static void Init(string cloudProjectId, string appVersion, string appName)
            {
                Debug.Log("Crash reporting started for " + appName + ", version " + appVersion);
            }
        }
    }
}
