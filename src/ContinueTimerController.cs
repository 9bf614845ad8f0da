/*
 * Runs the continue offer after a death. A countdown of totalTime seconds lets the player watch a
 * rewarded ad to resume play, and when it runs out the panel switches to the game-over view. The
 * countdown uses unscaled time, pauses while an ad is showing, and restarts on every GameManager
 * state change. The ad result comes back through a static Ads_Manager event, which is subscribed
 * only while one ad is running.
 */
using UnityEngine;
using UnityEngine.UI;


using ZalviZo;

public class ContinueTimerController : MonoBehaviour
{
    /// <summary>
    /// Static, so the count outlives this object. It goes back to 2 only when the state becomes
    /// Reset, and each successful ad uses one.
    /// </summary>
    public static int continues = 2;

    public Text timeText;
    public Text continuesText;
    public Image radial;
    public GameObject NewRecordObj;

    private float timer;
    private bool watchingAd;

    public GameObject continueObj;
    public GameObject gameOverObj;

    private int totalTime = 10;

    private void Start()
    {
        GameManager.stateChanged += GameManager_StateChanged;
    }

    private void OnDestroy()
    {
        GameManager.stateChanged -= GameManager_StateChanged;
    }

    private void OnEnable()
    {
        continueObj.SetActive(true);
        gameOverObj.SetActive(false);

        // In endurance mode with no continues left, the offer is skipped and game over shows at
        // once. Outside endurance the offer still appears.
        if (continues <= 0)
        {
            if (Singleton<GameManager>.Instance.isEndurance)
                CloseButtonClicked();
        }
    }

    private void Update()
    {
        // With no network the timer is held full, so the offer closes at once; checked here because
        // the state change that shows this screen restarts the countdown after OnEnable.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            timer = totalTime;
        }

        if (!watchingAd)
            timer += Time.unscaledDeltaTime;

        if (timer > totalTime)
            CloseButtonClicked();

        // With totalTime 10, a timer of 3.4 rounds to 3, so the text shows 7.
        timeText.text = (totalTime - Mathf.Round(timer)).ToString();
        // Fill drops from 1 to 0 over the countdown.
        radial.fillAmount = (1.0f - timer / totalTime);
    }

    public void RestartClicked()
    {
        Singleton<GameManager>.Instance.ChangeState(GameState.Reset);
    }

    public void HomeClicked()
    {
        Singleton<GameManager>.Instance.ChangeState(GameState.TitleScreen);
    }

    public void ContinueClicked()
    {
        WatchAdClicked();
    }

    private void GameManager_StateChanged(GameState currentState)
    {
        // Every state change restarts the countdown and clears the ad flag, whatever the new state
        // is.
        timer = 0;
        watchingAd = false;
        switch (currentState)
        {
            case GameState.TitleScreen:
                break;
            case GameState.Reset:
                continues = 2;
                break;
            case GameState.DeadWait:
                break;
            case GameState.GameOver:
                break;
        }
    }

    private void Ads_Manager_RewardedVideoShown(bool success)
    {
        Singleton<LoadingScreenManager>.Instance.HideSpinner();
        // The handler unsubscribes itself, so later ad results don't reach this screen until
        // WatchAdClicked subscribes again.
        Ads_Manager.RewardedVideoShown -= Ads_Manager_RewardedVideoShown;
        watchingAd = false;
        if (success)
        {
            Fabric.Answers.Answers.LogCustom("ContinueRewardedVideoShown");
            UnityEngine.Analytics.AnalyticsEvent.AdComplete(true, null, "Continue Button");
            RewardedAdSuccess();
        }
        else
        {
            UnityEngine.Analytics.AnalyticsEvent.AdSkip(true, null, "Continue Button");
            RewardedAdFail();
        }
    }

    public void CloseButtonClicked()
    {
        continueObj.SetActive(false);
        gameOverObj.SetActive(true);
        NewRecordObj.SetActive(Singleton<GameManager>.Instance.NewHighscore);
    }

    public void WatchAdClicked()
    {
        Singleton<LoadingScreenManager>.Instance.ShowSpinner();
        UnityEngine.Analytics.AnalyticsEvent.AdStart(true, null, "Continue Button");
        Ads_Manager.RewardedVideoShown += Ads_Manager_RewardedVideoShown;
        Singleton<Ads_Manager>.Instance.ShowContinueVideo();
        // Setting watchingAd freezes the countdown until the ad callback clears it.
        watchingAd = true;
        Fabric.Answers.Answers.LogCustom("ContinueRewardedVideoClicked");
    }

    void RewardedAdSuccess()
    {
        continues--;
        Singleton<GameManager>.Instance.ChangeState(GameState.Gameplay);
        // Clearing hasHitFirst stops the boss-level camera's automatic climb until the player hits
        // the next planet.
        Singleton<PlanetManager>.Instance.hasHitFirst = false;
    }

    void RewardedAdFail()
    {
        // A failed or skipped ad restarts the full countdown instead of closing the offer.
        timer = 0;
    }
}
