// Ad enums shared by the game and the ad service.

public enum AdsType
{
    None,
    BannerAds,
    InterstitialAds,
    NativeAd,
    RewardedVideo,
}

/// <summary>
/// What an ad show reports back to its caller.
/// </summary>
public enum AdsResult
{
    Success = 0,
    NotReady,
    NetworkNotReachable,
}
