/*
 * Shows the main-menu banner ad on Start, using GlobalManager.loadBannerAd as a shared flag so
 * that later instances skip showing it again. CloseBanner clears that flag and closes the same ad
 * scene.
 */
using UnityEngine;
using Gravity.DontDance;

public class BannerController : MonoBehaviour
{
    private AdvertisementManager adManager;

    void Start()
    {
        adManager = AdvertisementManager.Instance;
        OpenBanner();
    }

    void OnDestroy()
    {
    }

    void OpenBanner()
    {
        if (GlobalManager.Instance.loadBannerAd) return;

        var itemData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.MainMenuBanner);
        // The flag is set before the show call, so the next Start from any instance returns early.
        GlobalManager.Instance.loadBannerAd = true;
        adManager.ShowImmediately(itemData.AdSceneID, itemData.ItemAdsType);
    }

    void CloseBanner()
    {
        GlobalManager.Instance.loadBannerAd = false;
        var itemData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.MainMenuBanner);
        adManager.CloseImmediately(itemData.AdSceneID);
    }
}
