// Stand-in for the ad SDK's Android bridge, which can't run here: it prints what the game asks
// for, and answers a reward video request as having no video ad.
using UnityEngine;

public enum enAdType
{
    Banner,
    Interstitial,
}

public delegate void AdCallBack();

public class AndroidAdController
{
    static AndroidAdController adController = new AndroidAdController();

    public static AndroidAdController GetAdController()
    {
        return adController;
    }

    public void InitAd(enAdType adType, string appId, string adUnitId)
    {
        Debug.Log("[ad] init " + adType + " " + appId + " " + adUnitId);
    }

    public void ShowInteractionAd()
    {
        Debug.Log("[ad] interstitial");
    }

    public void ShowRewardVideoAd(AdCallBack doUserReward, AdCallBack doNoUserReward, AdCallBack doNoRewardVedioAd)
    {
        doNoRewardVedioAd();
    }

    public void StopBanner()
    {
        Debug.Log("[ad] stop banner");
    }
}
