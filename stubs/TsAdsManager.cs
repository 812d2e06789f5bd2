// Stand-in for the ads manager: ad services are not rebuilt; each call only logs what would show.
using UnityEngine;

public static class TsAdsManager
{
    public static void ShowAdmobInterstitial() { Debug.Log("Ad: AdMob interstitial"); }
    public static void ShowUnityAd() { Debug.Log("Ad: Unity video ad"); }
    public static void ShowChartboost() { Debug.Log("Ad: Chartboost"); }
    public static void RateUs() { Debug.Log("Ad: rate-us page"); }
}
