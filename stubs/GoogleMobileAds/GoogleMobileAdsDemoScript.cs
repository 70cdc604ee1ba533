// Stand-in for the Google Mobile Ads plugin and the game's ad script (GoogleMobileAdsDemoScript): no ad is ever loaded.
using UnityEngine;

public class InterstitialAd
{
    public bool IsLoaded() { return false; }
}

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    public InterstitialAd interstitial = new InterstitialAd();

    public void ShowInterstitial() { Debug.Log("Ads: no interstitial loaded"); }

    public bool IsRequestVideoReward() { return false; }
}
