/*
 * Starts the ad SDK's banner unit with the given app key and attaches handlers to its banner
 * events. Every handler logs to the console, and a click also reports AdBanner(true) to
 * Core.AnalyticsManager.
 */
using UnityEngine;

public class IronSource_Banners : MonoBehaviour
{
    public void Initialise(string appKey)
    {
        // Each call subscribes the handlers again, so calling Initialise twice makes every event
        // run its handler twice.
        IronSource.Agent.init(appKey, IronSourceAdUnits.BANNER);

        //Add Ad Events
        //Add Banner Events
        IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadedEvent;
        IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;
        IronSourceEvents.onBannerAdClickedEvent += BannerAdClickedEvent;
        IronSourceEvents.onBannerAdScreenPresentedEvent += BannerAdScreenPresentedEvent;
        IronSourceEvents.onBannerAdScreenDismissedEvent += BannerAdScreenDismissedEvent;
        IronSourceEvents.onBannerAdLeftApplicationEvent += BannerAdLeftApplicationEvent;
    }

    private void BannerAdLoadedEvent()
    {
        Debug.Log("Banner Loaded");
    }

    private void BannerAdLoadFailedEvent(IronSourceError error)
    {
        Debug.Log("Banner Failed to load");
    }

    private void BannerAdClickedEvent()
    {
        Core.AnalyticsManager.AdBanner(true);
        Debug.Log("Banner clicked");
    }

    private void BannerAdScreenPresentedEvent()
    {
        Debug.Log("Banner presented");
    }

    private void BannerAdScreenDismissedEvent()
    {
        Debug.Log("Banner dismissed");
    }

    private void BannerAdLeftApplicationEvent()
    {
        Debug.Log("Banner left application");
    }
}
