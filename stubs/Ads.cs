// Stand-in for the ad network wrappers (AdsManager, CBIManager): no ad is ever shown.
using UnityEngine;

public static class AdsManager
{
    /// <summary>Whether a rewarded ad is ready; false unless a test sets it.</summary>
    public static bool isAdAvailable;
}

public static class CBIManager
{
    /// <summary>Set when the "more apps" page was shown.</summary>
    public static bool isMoreAppsShowed;

    /// <summary>Would show an interstitial ad between levels; there is none, and it says so.</summary>
    public static void ShowAdInLevel()
    {
        Debug.Log("No ad to show");
    }
}
