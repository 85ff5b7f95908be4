/*
 * On Start, decides whether to show the splash ad, with a chance that grows with a launch count
 * stored in PlayerPrefs. The splash is closed when this object is destroyed.
 */
using UnityEngine;

public class SplashAdController : MonoBehaviour
{
    private void Start()
    {
        float adThreshold = 10.0f;
        string keyword = "DontdnceComeInTimes";
        if (!PlayerPrefs.HasKey(keyword))
        {
            PlayerPrefs.SetInt(keyword, 1);
            return;
        }
        int times = PlayerPrefs.GetInt(keyword);
        times++;
        float chance = Random.Range(0f, 1f);
        // The probability is times/10, capped at 1. For example, a stored count of 3 becomes 4 and
        // gives 0.4. The first launch only stores 1 and shows nothing.
        float probability = times / adThreshold >= 1f ? 1 : times / adThreshold;
        if (chance < probability)
        {
            OpenSplash();
        }
        PlayerPrefs.SetInt(keyword, times);
    }

    void OnDestroy()
    {
        CloseSplash();
    }

    void OpenSplash()
    {
        AdvertisementManager.Instance.ShowImmediately("splash", AdsType.None);
    }

    void CloseSplash()
    {
        AdvertisementManager.Instance.CloseImmediately("splash");
    }
}
