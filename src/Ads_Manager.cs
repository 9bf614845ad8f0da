using System;
using UnityEngine;
using ZalviZo;

/// <summary>
/// Starts the three ironSource ad units and hands the result of a rewarded video to whoever
/// subscribed to RewardedVideoShown.
/// </summary>
public class Ads_Manager : Singleton<Ads_Manager>
{
    public static Action<bool> RewardedVideoShown;

    public string appKey;

    public void Initialise()
    {
        GetComponent<IronSource_Banners>().Initialise(appKey);
        GetComponent<IronSource_Interstitials>().Initialise(appKey);
        GetComponent<IronSource_Rewarded>().Initialise(appKey);
    }

    public void ShowContinueVideo()
    {
        IronSource.Agent.showRewardedVideo();
    }

    public void RewardVideoEnded(bool success)
    {
        if (RewardedVideoShown != null)
        {
            RewardedVideoShown(success);
        }
    }
}
