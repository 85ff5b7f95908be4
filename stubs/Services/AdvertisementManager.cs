// Stand-in of the ad service: every ad is ready and shows to its end at once; banners and splash ads only log.
using System;
using UnityEngine;

public class AdvertisementManager
{
    public static AdvertisementManager Instance { get; } = new AdvertisementManager();

    // Whether an ad can be shown (a test may set it false to get NotReady).
    public bool AdReady = true;

    public bool IsRewardVideoAvailable(string adSceneID) => AdReady;

    // Shows the ad and reports how it ended.
    public void Show(string adSceneID, AdsType adsType, Action<AdsResult> callback)
    {
        Debug.Log("Ad shown: " + adSceneID + " (" + adsType + ")" + (AdReady ? "" : " not ready"));
        callback?.Invoke(AdReady ? AdsResult.Success : AdsResult.NotReady);
    }

    public void ShowImmediately(string adSceneID, AdsType adsType) => Debug.Log("Ad opened: " + adSceneID + " (" + adsType + ")");

    public void CloseImmediately(string adSceneID) => Debug.Log("Ad closed: " + adSceneID);
}
