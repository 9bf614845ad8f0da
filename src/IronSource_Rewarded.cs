/*
 * Starts the ad SDK's rewarded video unit and reduces its events to one result for Ads_Manager.
 * isCompleted is cleared when a video opens, set when the reward event arrives, and read when the
 * video closes. This tells Ads_Manager.RewardVideoEnded whether the reward was earned. A failed
 * show reports false at once, while clicks and opens are sent to analytics.
 */
using UnityEngine;

public class IronSource_Rewarded : MonoBehaviour
{
    /// <summary>
    /// Completion flag for the current video, meaningful between an open and the close that follows
    /// it.
    /// </summary>
    private bool isCompleted;

    public void Initialise(string appKey)
    {
        IronSource.Agent.init(appKey, IronSourceAdUnits.REWARDED_VIDEO);

        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
        IronSourceEvents.onRewardedVideoAdClickedEvent += IronSourceEvents_OnRewardedVideoAdClickedEvent;
    }

    private void RewardedVideoAdOpenedEvent()
    {
        isCompleted = false;
        Core.AnalyticsManager.AdRewardedVideo(false);
        Debug.Log("Rewarded Video Opened");
    }

    private void RewardedVideoAdClosedEvent()
    {
        // A video closed before the reward event arrives reports false. A reward that arrives
        // after the close is not reported here.
        Ads_Manager.Instance.RewardVideoEnded(isCompleted);
        Debug.Log("Rewarded Video Closed");
    }

    private void RewardedVideoAvailabilityChangedEvent(bool available)
    {
        Debug.Log("Rewarded Video Availability Changed");
    }

    private void RewardedVideoAdStartedEvent()
    {
        Debug.Log("Rewarded Video Started");
    }

    private void RewardedVideoAdEndedEvent()
    {
        Debug.Log("Rewarded Video Ended");
    }

    private void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        isCompleted = true;
        Debug.Log("Rewarded Video Completed");
    }

    private void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        isCompleted = false;
        // A failure reports false directly instead of waiting for the close handler.
        Ads_Manager.Instance.RewardVideoEnded(false);
        Debug.Log("Rewarded Video Failed To Show");
    }

    private void IronSourceEvents_OnRewardedVideoAdClickedEvent(IronSourcePlacement placement)
    {
        Core.AnalyticsManager.AdRewardedVideo(true);
    }
}
