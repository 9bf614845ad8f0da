/*
 * Shows modal popups one at a time from a first-in, first-out queue. The QueuePopup overloads
 * build a PopupInfo and enqueue it. If nothing is showing, the popup is displayed at once. The
 * actions that are set decide which buttons appear. A click on a wired button runs its action,
 * then PopupDismissed clears showingPopup and shows the next popup or hides the panel.
 */
using ZalviZo;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TemplateUI {
	/// <summary>
	/// A non-null singleButtonAction shows the single button, and a non-null doubleButtonActionOK
	/// shows the OK/Cancel pair. The overlay dismisses the popup only as decided in ShowPopup.
	/// </summary>
	public struct PopupInfo {
		public string title;
		public string text;
		public string buttonText;
		public Action singleButtonAction;
		public Action doubleButtonActionOK;
		public Action doubleButtonActionCancel;
		public Action overlayAction;

		public PopupInfo(string title, string text, string buttonText, Action singleButton, Action doubleButtonOK, Action doubleButtonCancel, Action overlayAction){
			this.title = title;
			this.text = text;
			this.buttonText = buttonText;
			this.singleButtonAction = singleButton;
			this.doubleButtonActionOK = doubleButtonOK;
			this.doubleButtonActionCancel = doubleButtonCancel;
			this.overlayAction = overlayAction;
		}
	}

	public class PopupManager : Singleton<PopupManager> {

		public GameObject popupParent;

		public Text popupTitle;
		public Text popupText;
		public Text singleButtonText;

		public GameObject singleButtonParent;
		public GameObject doubleButtonParent;

		public Button singleButton;
		public Button doubleButtonOK;
		public Button doubleButtonCancel;
		public Button overlayButton;

		private Queue<PopupInfo> popupQueue;
		private bool showingPopup = false;

		private void Awake() {
			popupQueue = new Queue<PopupInfo>();
		}

		public void QueuePopup(string title, string text) {
			// No actions are set, so the overlay is the only way to dismiss this popup.
			PopupInfo info = new PopupInfo(title, text, string.Empty, null, null, null, null);
			QueuePopup(info);
		}

		public void QueuePopup(string title, string text, Action overlayAction) {
			PopupInfo info = new PopupInfo(title, text, string.Empty, null, null, null, overlayAction);
			QueuePopup(info);
		}

		public void QueuePopup(string title, string text, string buttonText, Action singleButtonAction, Action overlayAction = null) {
			PopupInfo info = new PopupInfo(title, text, buttonText, singleButtonAction, null, null, overlayAction);
			QueuePopup(info);
		}

		public void QueuePopup(string title, string text, Action doubleButtonActionOK, Action doubleButtonActionCancel, Action overlayAction = null) {
			PopupInfo info = new PopupInfo(title, text, string.Empty, null, doubleButtonActionOK, doubleButtonActionCancel, overlayAction);
			QueuePopup(info);
		}

		public void QueuePopup(PopupInfo info) {
			popupQueue.Enqueue(info);

			// While a popup is up, new ones wait in the queue until it is dismissed.
			if (showingPopup == false) CheckForNextPopup();
		}

		private void CheckForNextPopup() {
			if (popupQueue.Count > 0) {
				showingPopup = true;
				ShowPopup(popupQueue.Dequeue());
			} else {
				popupParent.SetActive(false);
			}
		}

		private void ShowPopup(PopupInfo info) {
			popupTitle.text = info.title;
			popupText.text = info.text;
			singleButtonText.text = info.buttonText;

			singleButtonParent.SetActive(info.singleButtonAction != null);
			doubleButtonParent.SetActive(info.doubleButtonActionOK != null);

			// The buttons are reused for every popup, so the old listeners must go. Otherwise a
			// click would also run the previous popup's actions.
			singleButton.onClick.RemoveAllListeners();
			doubleButtonOK.onClick.RemoveAllListeners();
			doubleButtonCancel.onClick.RemoveAllListeners();
			overlayButton.onClick.RemoveAllListeners();

			singleButton.onClick.AddListener(delegate {
				if (info.singleButtonAction != null) info.singleButtonAction();
				PopupDismissed();
			});

			doubleButtonOK.onClick.AddListener(delegate {
				if (info.doubleButtonActionOK != null) info.doubleButtonActionOK();
				PopupDismissed();
			});

			doubleButtonCancel.onClick.AddListener(delegate {
				if (info.doubleButtonActionCancel != null) info.doubleButtonActionCancel();
				PopupDismissed();
			});

			// The overlay dismisses the popup only when an overlay action is given or no button is
			// shown. For example, an OK/Cancel popup without an overlay action ignores overlay
			// taps.
			if (info.overlayAction != null || (info.singleButtonAction == null && info.doubleButtonActionOK == null)) {
				overlayButton.onClick.AddListener(delegate {
					if (info.overlayAction != null) info.overlayAction();
					PopupDismissed();
				});
			}


			popupParent.SetActive(true);
		}

		/// <summary>
		/// Actions run before this method. A popup queued from inside an action is therefore only
		/// enqueued while showingPopup is still true, and is then shown here.
		/// </summary>
		private void PopupDismissed() {
			showingPopup = false;
			CheckForNextPopup();
		}

	}
}
