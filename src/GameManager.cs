/*
 * Drives the game's state machine: ChangeState records the state, shows the start planet and
 * player only during Gameplay and LevelComplete, runs that state's step, then broadcasts
 * stateChanged to subscribers such as PlanetManager and ThemeManager. Numbered levels loop on
 * timers: Update ends a level once numOfCircles reaches levelLength, LevelComplete advances the
 * level and saves, and Reset follows two seconds later and schedules Gameplay. Endurance mode has
 * no level end and keeps the best hit count in highestEndurance.
 */
using System;
using ZalviZo;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : Singleton<GameManager>
{
	public static Action<GameState> stateChanged;
	public static Action<int> levelChanged;
	public GameState currentState;
	public PlayerStatsSave playerStats;
	public int numOfCircles;
	public static Action<int> circleHit;
	public GameObject spikes;

	/// <summary>
	/// In endurance mode reads return enduranceLevel instead, so difficulty and theme code see that
	/// value, while writes still go to _currentLevel.
	/// </summary>
	public int currentLevel
	{
		get
		{
			if (isEndurance)
			{
				return enduranceLevel;
			}
			return _currentLevel;
		}
		set
		{
			_currentLevel = value;
		}
	}
	public int highestEndurance;
	public bool isEndurance;
	public bool isBossLevel;
	public bool NewHighscore;

	private int _currentLevel = 1;
	public int enduranceLevel = 2;
	public int levelLength = 10;
	public bool canShoot = true;

	void Awake()
	{
		SceneManager.LoadScene("UI_Scene", LoadSceneMode.Additive);
	}

	void Start()
	{
		SaveLoad.Instance.LoadGame();
		Ads_Manager.Instance.Initialise();
		SaveLoad.Instance.LoadPlayerData();
		Application.targetFrameRate = 60;
	}

	/// <summary>
	/// levelLength is added to rather than replaced: with the default 10 and level 3 it becomes 13.
	/// </summary>
	public void SetHighestLevel(int level, int highestEnduranceLevel)
	{
		_currentLevel = level;
		highestEndurance = highestEnduranceLevel;
		levelLength += level;

		if (circleHit != null)
		{
			circleHit(0);
		}
		if (levelChanged != null)
		{
			levelChanged(_currentLevel);
		}
	}

	public void PauseTheGame()
	{
		Time.timeScale = 0;
	}

	public void ResumeTheGame()
	{
		Time.timeScale = 1;
	}

	public void SetNewGameStats()
	{
		playerStats = new PlayerStatsSave();
		playerStats.ballsBanked = 0;
		playerStats.games = 0;
		playerStats.timeInGame = 0;
		ChangeState(GameState.TitleScreen);
	}

	public void LoadPlayerData(PlayerStatsSave data)
	{
		playerStats = data;
		ChangeState(GameState.TitleScreen);
	}

	public PlayerStatsSave SavePlayerData()
	{
		return playerStats;
	}

	public int GetHighestLevel()
	{
		return _currentLevel;
	}

	public int GetHighestEnduranceLevel()
	{
		return highestEndurance;
	}

	private void Reset()
	{
		// From level 2 on, a level needs 20 plus its number in hits, capped at 33: level 5 needs
		// 25, and level 13 and above need 33.
		if (_currentLevel >= 2)
		{
			levelLength = 20;
			levelLength += _currentLevel;
		}
		if (levelLength > 33)
		{
			levelLength = 33;
		}
		canShoot = true;
		ObjectPooler.Instance.DestroyAll();
		numOfCircles = 0;
		// Gameplay is delayed so that this Reset, and the Reset broadcast that follows it in
		// ChangeState, complete first.
		Invoke("InvokeGamePlay", 0.03f);
		NewHighscore = false;
		if (!isEndurance)
		{
			Core.AnalyticsManager.StartLevel();
		}
		enduranceLevel = 2;
		// Every fifth level is a boss level with spikes. In endurance, currentLevel is the
		// enduranceLevel just set to 2, so this check never marks a boss level there.
		if (currentLevel % 5 == 0)
		{
			isBossLevel = true;
			spikes.SetActive(true);
		}
		else
		{
			isBossLevel = false;
			spikes.SetActive(false);
		}
		if (circleHit != null)
		{
			circleHit(numOfCircles);
		}
	}

	private void Update()
	{

		// The count is zeroed in the same frame so the level-complete call is not scheduled again
		// on every following frame.
		if (numOfCircles >= levelLength && !isEndurance)
		{
			canShoot = false;
			Invoke("InvokeLevelComplete", 1);
			numOfCircles = 0;
		}
	}
	public void ChangeState(GameState state)
	{
		currentState = state;
		bool active = currentState == GameState.Gameplay || currentState == GameState.LevelComplete;
		
		PlanetManager.Instance.startPlanet.gameObject.SetActive(active);
		PlanetManager.Instance.player.gameObject.SetActive(active);

		if (state == GameState.DeadWait) {
			Invoke("InvokeGameOver", 1.8f);
		}
		if (state == GameState.Reset)
		{
			Reset();
		}
		if (state == GameState.LevelComplete)
		{
			LevelComplete();
		}
		if (state == GameState.TitleScreen)
		{
			ObjectPooler.Instance.DestroyAll();
			spikes.SetActive(false);
		}
		if (stateChanged != null)
		{
			stateChanged(currentState);
		}
	}

	public void IncreaseHitCircles()
	{
		numOfCircles++;
		if (isEndurance && numOfCircles > highestEndurance)
		{
			highestEndurance = numOfCircles;
			NewHighscore = true;
		}
		if (circleHit != null)
		{
			circleHit(numOfCircles);
		}
		
	}

	private void InvokeGameOver()
	{
		// If hasHitFirst is false but some circles were hit, play resumes. If hasHitFirst is true,
		// the Continue state follows. With neither, the level restarts.
		if (!PlanetManager.Instance.hasHitFirst && numOfCircles > 0)
		{
			SaveLoad.Instance.SaveGame();
			ChangeState(GameState.Gameplay);
		}
		else if (PlanetManager.Instance.hasHitFirst)
		{
			SaveLoad.Instance.SaveGame();
			ChangeState(GameState.Continue);
		}
		else
		{
			ChangeState(GameState.Reset);
		}
	}

	private void InvokeGamePlay()
	{
		ChangeState(GameState.Gameplay);
	}

	private void InvokeReset()
	{
		ChangeState(GameState.Reset);
	}

	private void InvokeLevelComplete()
	{
		ChangeState(GameState.LevelComplete);
	}
	private void LevelComplete()
	{
		// Reset runs after _currentLevel has advanced. The length set here uses the finished
		// level, so finishing level 4 gives 24, which Reset then recomputes as 25.
		Invoke("InvokeReset", 2);
		if (_currentLevel >= 2)
		{
			levelLength = 20;
			levelLength += _currentLevel;
		}
		_currentLevel++;
		if (levelLength > 33)
		{
			levelLength = 33;
		}
		
		SaveLoad.Instance.SaveGame();
	}

}
