/*
 * Forwards each ad request to the Android ad controller, so game code calls one static instance.
 * It adds no checks or state of its own.
 */
using UnityEngine;

public class AdController {

    public static AdController adControllerInsta = new AdController();

    public void InitAd(enAdType adType, string appId, string adUnitId)
    {
        AndroidAdController.GetAdController().InitAd(adType,appId, adUnitId);
    }


    public void ShowInterstitialAd()
    {
        AndroidAdController.GetAdController().ShowInteractionAd();
    }

    /// <summary>
    /// The three callbacks are passed on unchanged, in the same order, to the Android
    /// rewarded-video call.
    /// </summary>
    public void ShowRewardBasedVideoAd(AdCallBack doUserReward, AdCallBack doNoUserReward, AdCallBack doNoRewardVedioAd)
    {
        AndroidAdController.GetAdController().ShowRewardVideoAd(doUserReward,doNoUserReward,doNoRewardVedioAd);
    }

    public void StopBanner()
    {
        AndroidAdController.GetAdController().StopBanner();
    }
}
