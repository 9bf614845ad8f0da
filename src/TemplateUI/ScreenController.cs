using UnityEngine;

namespace TemplateUI {
	public enum ScreenPosition {
		left,
		middle,
		right
	}

	/// <summary>
	/// Slides its screen to the left of, onto or to the right of the canvas, one screen width apart.
	/// </summary>
	public class ScreenController : MonoBehaviour {

		public MenuManager manager;
		public float slideSpeed = 10f;

		private ScreenPosition targetPosition = ScreenPosition.middle;

		public void SetTargetPosition(ScreenPosition position, bool snap) {
			targetPosition = position;
			if (snap) SnapToTargetPosition();
		}

		public void SnapToTargetPosition() {
			transform.localPosition = TargetPoint();
		}

		private void Update() {
			// Unscaled, so menus still slide while the game is paused.
			transform.localPosition = Vector3.Lerp(transform.localPosition, TargetPoint(), Time.unscaledDeltaTime * slideSpeed);
		}

		private Vector3 TargetPoint() {
			float width = ((RectTransform)transform).rect.width;
			return new Vector3(((int)targetPosition - 1) * width, 0, 0);
		}
	}
}
