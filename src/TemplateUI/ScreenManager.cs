/*
 * Switches the top-level UI panels on game state changes and keeps the gem label current.
 * ChangeScreen only asks GameManager for a new state. The panel swap happens when GameManager
 * raises stateChanged, which Awake subscribes to and OnDestroy removes. Start opens the main menu.
 */
using ZalviZo;
using UnityEngine;
using UnityEngine.UI;
using Fabric.Answers;

namespace TemplateUI {
	public class ScreenManager : Singleton<ScreenManager> {

		private UIScreen currentScreen;
		public GameObject mainMenu;
		public GameObject gameOver;
		public GameObject gamePlay;
		public GameObject continueScreen;

		public GameObject GemContainer;

		public MenuManager mainMenuManager;

		public Text gemText;

		private void Awake() {
			// These are static events, so the handlers are removed in OnDestroy to stop calls into
			// a destroyed instance.
			GameManager.stateChanged += GameManager_StateChanged;
			GemManager.GemValueChanged += GemManager_GemValueChanged;
		}

		private void OnDestroy() {
			GameManager.stateChanged -= GameManager_StateChanged;
			GemManager.GemValueChanged -= GemManager_GemValueChanged;
		}

		private void Start() {
			ChangeScreen(UIScreen.mainMenu, null);
		}

		// Update is called once per frame
		void Update () {
			
		}

		private void GemManager_GemValueChanged(int gems) {
			gemText.text = gems.ToString();
		}

		public void ChangeScreen(UIScreen newScreen, string menuScreen) {
			// Reset on every call, so endurance mode is on only when gameplay is started with
			// "endurance".
			GameManager.Instance.isEndurance = false;
			switch (newScreen) {
				case UIScreen.mainMenu:
					GameManager.Instance.ChangeState(GameState.TitleScreen);
					if (!string.IsNullOrEmpty(menuScreen)) {
						// Snap is true, so the chosen menu screen appears in place with no slide.
						mainMenuManager.NavigationButtonPressed(menuScreen, true);
					}
					break;
				case UIScreen.gameOver:
					GameManager.Instance.ChangeState(GameState.GameOver);
					break;
				case UIScreen.gamePlay:
					Answers.LogCustom("StartButtonPressed", null);
					if (!string.IsNullOrEmpty(menuScreen) && menuScreen == "endurance") {
						GameManager.Instance.isEndurance = true;
					}
					// Gameplay is entered through the Reset state, which already shows the
					// gameplay panel.
					GameManager.Instance.ChangeState(GameState.Reset);
					break;
			}

			currentScreen = newScreen;
		}

		private void GameManager_StateChanged(GameState newState) {
			// Everything is hidden first, so only the panels listed for the new state stay on.
			// Continue, for example, shows gameplay plus the continue screen but no gem container.
			mainMenu.SetActive(false);
			gameOver.SetActive(false);
			gamePlay.SetActive(false);
			continueScreen.SetActive(false);
			GemContainer.SetActive(false);

			switch (newState) {
				case GameState.TitleScreen:
					mainMenu.SetActive(true);
					GemContainer.SetActive(true);
					break;
				case GameState.GameOver:
					GemContainer.SetActive(true);
					gameOver.SetActive(true);
					break;
				case GameState.Reset:
					gamePlay.SetActive(true);
					GemContainer.SetActive(true);
					break;
				case GameState.Gameplay:
					gamePlay.SetActive(true);
					GemContainer.SetActive(true);
					break;
				case GameState.LevelComplete:
					gamePlay.SetActive(true);
					GemContainer.SetActive(true);
					break;
				case GameState.Continue:
					gamePlay.SetActive(true);
					continueScreen.SetActive(true);
					break;
			}
		}


	}
}
