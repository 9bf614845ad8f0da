/*
 * Starts the ad SDK's interstitial unit with the given app key and attaches handlers to seven
 * interstitial events. Most handlers only log. Two also call Core.AnalyticsManager.AdInterstitial:
 * with true when the ad is clicked and with false when it opens.
 */
using UnityEngine;

public class IronSource_Interstitials : MonoBehaviour
{
    public void Initialise(string appKey)
    {
        // Each call subscribes again, so calling Initialise a second time would double every
        // handler.
        IronSource.Agent.init(appKey, IronSourceAdUnits.INTERSTITIAL);

        IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
        IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
    }

    //Interstitial Events
    private void InterstitialAdLoadFailedEvent(IronSourceError error)
    {
        Debug.Log("Failed To Load");
    }

    private void InterstitialAdShowSucceededEvent()
    {
        Debug.Log("Interstial Ad Show Succeeded");
    }

    private void InterstitialAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log("Interstial Ad Show Failed");
    }

    private void InterstitialAdClickedEvent()
    {
        Debug.Log("Interstial Ad Clicked");
        Core.AnalyticsManager.AdInterstitial(true);
    }

    private void InterstitialAdClosedEvent()
    {
        Debug.Log("Interstial Ad Closed");
    }

    private void InterstitialAdReadyEvent()
    {
        Debug.Log("Interstial Ad Ready");
    }

    private void InterstitialAdOpenedEvent()
    {
        Debug.Log("Interstial Ad Opened");
        // Opening passes false, which separates an opened ad from a click in the analytics call.
        Core.AnalyticsManager.AdInterstitial(false);
    }
}
