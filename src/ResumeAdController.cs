/*
 * Whenever the application resumes from a pause, shows the advertisement from the
 * AdCategory.BackGame entry. Pausing does nothing.
 */
using UnityEngine;
using Gravity.DontDance;

public class ResumeAdController : MonoBehaviour
{
    public AdCategory category;

    private void OnApplicationPause(bool pause)
    {
        if (pause) { } else {
            OpenBackGameAd();
        }
    }

    private void OpenBackGameAd() {
        var itemData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.BackGame);
        AdvertisementManager.Instance.ShowImmediately(itemData.AdSceneID, itemData.ItemAdsType);
    }
}
