/*
 * Lays out menu screens from prefabs side by side and slides them so the selected screen is
 * centred. Screens before it in the list go left and screens after it go right. Start creates the
 * screens first, then the nav bar buttons, because CreateScreens can turn showNavBar off. Every
 * navigation goes through SetScreenPositions, which tracks the centred screen in currentScreenId.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TemplateUI {
	[System.Serializable]
	public class MenuScreen {
		public string ScreenName;
		public GameObject screenPrefab;
		public Sprite screenIcon;
		public bool shownInNavBar;
	}

	public class MenuManager : MonoBehaviour {

		public GameObject navBarButton;
		public Transform navBarTransform;

		public string StartScreenName;

		public List<MenuScreen> screens;
		private List<ScreenController> screenControllers;
		private Transform screenParent;

		public bool showNavBar = true;

		/// <summary>
		/// Index of the centred screen. It is 1 before the first selection, and -1 after a name
		/// that matched nothing.
		/// </summary>
		private int currentScreenId = 1;

		private void Awake() {
			screenParent = transform;
			screenControllers = new List<ScreenController>();
		}

		// Use this for initialization
		void Start () {
			CreateScreens();

			if (showNavBar) {
				CreateNavbarButtons();
			} else {
				navBarTransform.gameObject.SetActive(false);
			}

			SetScreenPositions(StartScreenName, true);
		}

		private void CreateScreens() {
			int navBarCount = 0;
			int idx = 0;

			foreach (MenuScreen screen in screens) {
				GameObject screenObject = Instantiate(screen.screenPrefab);
				screenObject.transform.SetParent(screenParent, false);
				screenControllers.Add(screenObject.gameObject.GetComponent<ScreenController>());
				// The controllers list stays index-aligned with screens. If a prefab lacks a
				// ScreenController, GetComponent returns null and this assignment throws.
				screenControllers[idx].manager = this;

				if (screen.shownInNavBar) navBarCount++;
				idx++;
			}

			// With fewer than two flagged screens the nav bar is dropped, even if showNavBar was
			// set to true in the Inspector.
			if (navBarCount < 2) {
				showNavBar = false;
			}
		}

		private void CreateNavbarButtons() {
			foreach(MenuScreen screen in screens) {
				if (screen.shownInNavBar) {
					GameObject buttonObject = Instantiate(navBarButton);
					buttonObject.GetComponent<NavbarButtonController>().SetupButton(screen.ScreenName, screen.screenIcon, this);
					buttonObject.transform.SetParent(navBarTransform, false);
				}
			}

			if (showNavBar) NavbarButtonController.SetSelected(StartScreenName);
		}

		public void NavigationButtonPressed(string screenName, bool snap = false) {
			SetScreenPositions(screenName, snap);
			if (showNavBar) NavbarButtonController.SetSelected(screenName);
		}

		private void SetScreenPositions(string screenName, bool snap) {
			int selectedIdx = -1;
			int trueIdx = -1;

			foreach(ScreenController controller in screenControllers) {
				trueIdx ++;
				// Matching is by substring of the instance's GameObject name, so "Shop" matches
				// "ShopScreen(Clone)".
				if (controller.name.Contains(screenName)) {
					controller.SetTargetPosition(ScreenPosition.middle, snap);
					selectedIdx = trueIdx;
				} else if (selectedIdx == -1){
					controller.SetTargetPosition(ScreenPosition.left, snap);
				} else {
					controller.SetTargetPosition(ScreenPosition.right, snap);
				}
			}

			trueIdx = -1;
			foreach (ScreenController controller in screenControllers) {
				trueIdx++;
				// && binds tighter than ||. Without snap, every screen except the previously
				// centred one and the newly selected one jumps at once. For example, with four
				// screens, current 1 and selection 3, only screens 0 and 2 snap. With snap, all of
				// them do.
				if (trueIdx != currentScreenId && trueIdx != selectedIdx || snap) {
					controller.SnapToTargetPosition();
				}
			}

			currentScreenId = selectedIdx;
		}
	}
}
