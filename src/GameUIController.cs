/*
 * Drives the in-game HUD from GameManager and PlayerController static events, subscribed in Awake,
 * plus polling every frame. State changes either show the level-complete objects or switch between
 * the level and endurance HUDs and refresh the level numbers. Circle hits update the endurance
 * score, and perfect hits spawn pooled text effects. The pause buttons call GameManager and toggle
 * the pause menu.
 */
using UnityEngine;
using UnityEngine.UI;

using ZalviZo;

public class GameUIController : MonoBehaviour
{
    public RectTransform progressBar;

    public GameObject levelCompleteObj;
    public GameObject levelCompleteCircle;
    public GameObject bossLevelObj;
    public GameObject TapTutorial;

    public GameObject levelUI;
    public GameObject enduranceUI;

    public GameObject PauseMenu;

    public Text currentLevelText;
    public Text nextLevelText;
    public Text levelCompleteNextLevelText;
    public Text enduranceScore;
    public Text enduranceHighscore;

    private void Awake()
    {
        GameManager.stateChanged += GameManager_StateChanged;
        PlayerController.PerfectHit += ShowPerfect;
        GameManager.circleHit += GameManager_CircleHit;
    }

    private void Update()
    {
        // Any tap or click hides both the tap tutorial and the boss-level banner.
        if (Input.GetMouseButtonDown(0))
        {
            TapTutorial.SetActive(false);
            bossLevelObj.SetActive(false);
        }

        if (Singleton<GameManager>.Instance.currentState != GameState.LevelComplete)
        {
            // Maps circles hit out of levelLength onto a width of 0–375. For example, 5 of 20
            // gives 0.25 and a width of 93.75. InverseLerp clamps, so the bar never goes past 375.
            progressBar.sizeDelta = new Vector2(Mathf.Lerp(0, 375, Mathf.InverseLerp(0, Singleton<GameManager>.Instance.levelLength, Singleton<GameManager>.Instance.numOfCircles)), progressBar.rect.height);
        }
        else
        {
            // On level complete the bar is forced full, whatever the count.
            progressBar.sizeDelta = new Vector2(375, progressBar.rect.height);
        }
    }

    public void PauseTheGame()
    {
        Singleton<GameManager>.Instance.PauseTheGame();
        PauseMenu.SetActive(true);
    }

    public void ResumeTheGame()
    {
        Singleton<GameManager>.Instance.ResumeTheGame();
        PauseMenu.SetActive(false);
    }

    public void GoHome()
    {
        // The game is resumed before the state changes to the title screen, so the pause doesn't
        // carry over.
        Singleton<GameManager>.Instance.ResumeTheGame();
        PauseMenu.SetActive(false);
        Singleton<GameManager>.Instance.ChangeState(GameState.TitleScreen);
    }

    private void GameManager_StateChanged(GameState newState)
    {
        // Both objects are hidden first, so only the LevelComplete branch shows them again.
        levelCompleteObj.SetActive(false);
        levelCompleteCircle.SetActive(false);

        if (newState == GameState.LevelComplete)
        {
            levelCompleteObj.SetActive(true);
            levelCompleteCircle.SetActive(true);
        }
        else
        {
            // The level and endurance HUDs are mutually exclusive, chosen by isEndurance. At level
            // 4 the texts show 4 and 5.
            levelUI.SetActive(!Singleton<GameManager>.Instance.isEndurance);
            enduranceUI.SetActive(Singleton<GameManager>.Instance.isEndurance);

            currentLevelText.text = Singleton<GameManager>.Instance.currentLevel.ToString();
            nextLevelText.text = (Singleton<GameManager>.Instance.currentLevel + 1).ToString();
            levelCompleteNextLevelText.text = (Singleton<GameManager>.Instance.currentLevel+1).ToString();

            if (newState == GameState.Gameplay)
            {
                if (Singleton<GameManager>.Instance.isBossLevel)
                {
                    bossLevelObj.SetActive(true);
                }
                else
                {
                    bossLevelObj.SetActive(false);
                }
            }
        }
    }

    private void GameManager_CircleHit(int numCircles)
    {
        enduranceScore.text = numCircles.ToString();
        enduranceHighscore.text = Singleton<GameManager>.Instance.highestEndurance.ToString();
    }

    private void ShowPerfect(int perfectCount)
    {
        // A perfectCount below 2 spawns the single perfect text, and 2 or more spawns the combo
        // version. Either is parented with its local layout kept.
        if (perfectCount < 2)
        {
            GameObject perfect = Singleton<ObjectPooler>.Instance.GetObject("fx_perfecthit_text");
            perfect.transform.SetParent(transform, false);
        }
        else
        {
            GameObject perfect = Singleton<ObjectPooler>.Instance.GetObject("fx_perfecthit_text_combo");
            perfect.transform.SetParent(transform, false);
        }
    }
}
