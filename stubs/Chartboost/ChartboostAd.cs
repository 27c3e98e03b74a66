// Plain ad stand-in (not the ad service): prints what it would do.
using UnityEngine;

public class ChartboostAd
{
    static ChartboostAd instance;
    public static ChartboostAd Instance() => instance ??= new ChartboostAd();
    public void LoadInterstitialAd(bool cache) => Debug.Log("Ad: load interstitial");
    public void ShowInterstitialAd() => Debug.Log("Ad: show interstitial");
}
