/*
 * Picks the colour theme for the scene and applies its background colour to the camera, the fog
 * and a shared material. activeThemes is rebuilt from the shop's selected theme names, or from
 * defaultThemes when none are selected, and the level number cycles through it. The title screen
 * uses the first default theme and boss levels use bossTheme. GetRandomColor draws from the
 * current theme's LightColors.
 */
using System;
using System.Collections.Generic;
using ZalviZo;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class ColorTheme
{
    public string name;
    public Color BackgroundColor;
    public Color[] LightColors;
}

public class ThemeManager : Singleton<ThemeManager>
{
    [FormerlySerializedAs("themes")] public ColorTheme[] defaultThemes;
    public ColorTheme[] shopThemes;
    public ColorTheme bossTheme;
    private List<ColorTheme> allThemes;
    private List<ColorTheme> activeThemes;
    public ColorTheme currentTheme;
    public int themeNum;
    public Camera cam;
    public Material cubeMat;

    void Awake()
    {
        activeThemes = new List<ColorTheme>();
        allThemes = new List<ColorTheme>();
        allThemes.AddRange(shopThemes);
        // Selectable themes are the shop themes plus the boss theme; defaultThemes serve only as
        // the fallback and for the title screen.
        allThemes.Add(bossTheme);
        GameManager.stateChanged += GameManager_StateChanged;
        ShopItemController.selectedThemesUpdated += UpdateActiveThemes;
    }

    void OnDestroy()
    {
        GameManager.stateChanged -= GameManager_StateChanged;
        ShopItemController.selectedThemesUpdated -= UpdateActiveThemes;
    }

    void UpdateActiveThemes()
    {
        activeThemes.Clear();

        if (ShopItemController.selectedThemes.Count > 0)
        {
            // The order follows allThemes, not the selection. Names that match no theme are
            // dropped, and a name listed twice adds its theme twice.
            foreach (ColorTheme theme in allThemes)
            {
                foreach (string item in ShopItemController.selectedThemes)
                {
                    if (theme.name == item)
                    {
                        activeThemes.Add(theme);
                    }
                }
            }
        }
        else
        {
            activeThemes.AddRange(defaultThemes);
        }


        SwitchToNextLevelColor();
    }

    void Update()
    {
	    
    }

    void GameManager_StateChanged(GameState newState)
    {
        switch (newState)
        {
            case GameState.TitleScreen:
                // Guarded because SwitchToNextLevelColor takes the level modulo
                // activeThemes.Count, which throws on an empty list.
                if (activeThemes.Count > 0)
                {
                    SwitchToNextLevelColor();
                }
                break;
            case GameState.ShopScreen:
                break;
            case GameState.Reset:
                SwitchToNextLevelColor();
                break;
            case GameState.Gameplay:
                SwitchToNextLevelColor();
                break;

            case GameState.DeadWait:
                break;
            case GameState.Continue:
                break;
            case GameState.LevelComplete:
                break;
            case GameState.GameOver:
                break;
        }
    }

    public void SwitchToNextLevelColor()
    {
        int currentLevel = GameManager.Instance.currentLevel;
        // Level 0 is treated as 1 so that the index stays non-negative.
        if (currentLevel == 0)
            currentLevel = 1;
        // With three active themes, level 5 gives (5-1) % 3 = 1, the second theme.
        int index = (currentLevel - 1) % activeThemes.Count;

        if(GameManager.Instance.currentState == GameState.TitleScreen)
        {
	        ChangeTheme(defaultThemes[0]);
        }
        else if (GameManager.Instance.isBossLevel)
        {
	        ChangeTheme(bossTheme);
        }
        else
        {
	        ChangeTheme(activeThemes[index]);
        }
    }

    public void ChangeTheme(ColorTheme theme)
    {
        currentTheme = theme;
        cam.backgroundColor = currentTheme.BackgroundColor;
        // The fog and the cube material follow the background colour so distant geometry blends
        // into it.
        RenderSettings.fogColor = cam.backgroundColor;
	    cubeMat.color = cam.backgroundColor;
    }

    public Color GetRandomColor()
    {
        int rand = UnityEngine.Random.Range(0, currentTheme.LightColors.Length);

        return currentTheme.LightColors[rand];
    }
}
