// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): an ad is always ready, plays at once
// and is reported watched to the end.
using System;

[assembly: UnityStandIn.StandInAssembly]

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId) { return true; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("[UnityAds] Show " + placementId + ": watched");
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
