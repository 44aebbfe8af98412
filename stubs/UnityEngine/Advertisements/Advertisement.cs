// Stand-in for Unity Ads (UnityEngine.Advertisements): nothing is shown. Once initialized an ad is
// ready, and a shown ad reports in the next frame that it was watched to the end (Failed when the ads
// were not initialized).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed = 0,
        Skipped = 1,
        Finished = 2
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log("Ad " + placementId + ": " + result);
            if (showOptions != null && showOptions.resultCallback != null)
                PlayerLoop.After(0f, () => showOptions.resultCallback(result));
        }
    }
}
