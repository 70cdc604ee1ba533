// Stand-in for the Google Mobile Ads plugin and the game's ad script (GoogleMobileAdsDemoScript): no ad is ever loaded.
using UnityEngine;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Api
{
    /// <summary>An interstitial that never finishes loading: there is no ad network here.</summary>
    public class InterstitialAd
    {
        public bool IsLoaded() { return false; }

        public void Show() { Debug.Log("Interstitial not shown: no ad loaded"); }
    }
}

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    public InterstitialAd interstitial = new InterstitialAd();

    public void ShowInterstitial()
    {
        if (interstitial.IsLoaded()) interstitial.Show();
        else Debug.Log("Interstitial is not ready yet");
    }

    /// <summary>Whether a rewarded video is loaded and can be shown.</summary>
    public bool IsRequestVideoReward() { return false; }
}
