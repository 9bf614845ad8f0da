/*
 * Keeps every set-up nav button in one static list. SetupButton registers a button, names it after
 * its screen and routes its click to the MenuManager. SetSelected then disables the selected
 * screen's button and enables the rest, so it needs at least one SetupButton call before it runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TemplateUI {
	/// <summary>
	/// One nav-bar button per screen; the button of the selected screen cannot be pressed.
	/// </summary>
	public class NavbarButtonController : MonoBehaviour {

		private static List<NavbarButtonController> buttons;

		public Button button;
		public Image icon;

		private string screenName;

		public void SetupButton(string screenName, Sprite icon, MenuManager manager) {
			if (buttons == null) buttons = new List<NavbarButtonController>();
			buttons.Add(this);

			this.screenName = screenName;
			name = screenName + "Nav";
			this.icon.sprite = icon;
			button.onClick.AddListener(delegate { manager.NavigationButtonPressed(screenName); });
		}

		public static void SetSelected(string screenName) {
			foreach (NavbarButtonController navButton in buttons) {
				navButton.button.interactable = navButton.screenName != screenName;
			}
		}
	}
}
