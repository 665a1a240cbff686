// Stand-in for the ad SDK's AdsControl (not the SDK): it logs each request and shows no ad.
// GetRewardAvailable answers the public switch rewardAvailable, true by default like ADManager.isAdReady.
using UnityEngine;

public class AdsControl
{
    public static readonly AdsControl Instance = new AdsControl();
    public bool rewardAvailable = true;

    public void ShowBanner() { Debug.Log("AdsControl: banner"); }
    public bool GetRewardAvailable() { return rewardAvailable; }
    public void ShowRewardVideo() { Debug.Log("AdsControl: reward video"); }
    public void showAds() { Debug.Log("AdsControl: interstitial"); }
}
