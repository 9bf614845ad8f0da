/*
 * Sends gameplay and purchase events to several analytics back ends: Unity Analytics custom
 * events, the Spitfire Davinci event logger, Adjust and the Facebook SDK. Each method builds its
 * own parameter set and fires its events at once, so nothing is batched or shared between calls.
 * Callers such as ShopItemController reach this component through Core's static field. The
 * level-based methods read the level from GameManager when they run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using ZalviZo;
using SpitfireApi;
using com.adjust.sdk;

public class AnalyticsManager : MonoBehaviour {

    /// <summary>
    /// Logs the app start event with Davinci once, when the component first runs.
    /// </summary>
    void Start () {
        Spitfire.Instance.DavinciEvents.LogEvent(DavinciEventType.AppStart);
    }

    public void StartLevel() {

        // The reported level is whatever currentLevel holds at the moment of the call.
        var level = GameManager.Instance.currentLevel;

        Analytics.CustomEvent("startLevel", new Dictionary<string, object>
            {
                { "level", level},
            });

        // Davinci receives the level as a string, while the Unity event above keeps it as an int.
        var vars = DavinciConnector.TrackVars.Create();
        vars.Add("level", level.ToString());

        Spitfire.Instance.DavinciEvents.LogCustomEvent("startLevel", vars);

        // Adjust only gets milestone events, for levels 1, 5, 10 and 20. Any other level sends
        // nothing to Adjust.
        if (level == 1) {
            AdjustEvent adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_LEVEL_1");
            Adjust.trackEvent(adjustEvent);
        }
        if (level == 5) {
            AdjustEvent adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_LEVEL_5");
            Adjust.trackEvent(adjustEvent);
        }
        if (level == 10) {
            AdjustEvent adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_LEVEL_10");
            Adjust.trackEvent(adjustEvent);
        }
        if (level == 20) {
            AdjustEvent adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_LEVEL_20");
            Adjust.trackEvent(adjustEvent);
        }
    }

    //analytics
    public void PurchasedItem(string itemName) {

        Analytics.CustomEvent("purchasedItem", new Dictionary<string, object>
            {
                { "itemName", itemName},
            });


        var vars = DavinciConnector.TrackVars.Create();
        vars.Add("itemName", itemName);
        Spitfire.Instance.DavinciEvents.LogCustomEvent("purchasedItem", vars);
    }

    public void WatchedVideo() {

        int level = GameManager.Instance.currentLevel;

        Analytics.CustomEvent("watchedVideo", new Dictionary<string, object>
            {
                { "level", level},
            });


        var vars = DavinciConnector.TrackVars.Create();
        vars.Add("level", level.ToString());
        // The Davinci event is named continueUsed while the Unity one is watchedVideo, so reports
        // from the two systems must be matched by these different names.
        Spitfire.Instance.DavinciEvents.LogCustomEvent("continueUsed", vars);


        AdjustEvent adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_WATCHED_VIDEO");
        Adjust.trackEvent(adjustEvent);
    }

    /// <summary>
    /// Records a real-money purchase in Unity Analytics, Facebook and Davinci. Facebook's
    /// LogPurchase takes a float, so the decimal price is cast and may be rounded to the nearest
    /// float.
    /// </summary>
    public void PurchaseIAP(string id, decimal price, string currencyCode) {

        Analytics.Transaction(id, price, currencyCode);

        var param = new Dictionary<string, object>();
        // The product id goes to Facebook as the extra purchase_id parameter.
        param["purchase_id"] = id;

        Facebook.Unity.FB.LogPurchase((float)price, currencyCode, param);

        var vars = DavinciConnector.TrackVars.Create();
        vars.Add("productId", id);
        vars.Add("price", price);
        vars.Add("currencyCode", currencyCode);
        Spitfire.Instance.DavinciEvents.LogCustomEvent("purchaseIAP", vars);
    }

    /// <summary>
    /// The three ad methods differ only in ad_class. All of them log under the one ShowAd event
    /// name, with generated_rev always true.
    /// </summary>
    public void AdBanner(bool wasClicked) {

        // A true flag maps to clicked and false maps to view.
        string wasClickedVal = wasClicked ? "clicked" : "view";

        var vars = DavinciConnector.TrackVars.Create();
        vars.Add("ad_info", wasClickedVal);
        vars.Add("ad_class", "banners");
        vars.Add("generated_rev", true);

        Spitfire.Instance.DavinciEvents.LogCustomEvent("ShowAd", vars);
    }

    public void AdInterstitial(bool wasClicked) {

        string wasClickedVal = wasClicked ? "clicked" : "view";

        var vars = DavinciConnector.TrackVars.Create();
        vars.Add("ad_info", wasClickedVal);
        vars.Add("ad_class", "interstitials");
        vars.Add("generated_rev", true);

        Spitfire.Instance.DavinciEvents.LogCustomEvent("ShowAd", vars);
    }

    public void AdRewardedVideo(bool wasClicked) {

        string wasClickedVal = wasClicked ? "clicked" : "view";

        var vars = DavinciConnector.TrackVars.Create();
        vars.Add("ad_info", wasClickedVal);
        vars.Add("ad_class", "videos");
        vars.Add("generated_rev", true);

        Spitfire.Instance.DavinciEvents.LogCustomEvent("ShowAd", vars);
    }
}
