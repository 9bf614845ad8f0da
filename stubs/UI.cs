// Stand-in for Unity UI (Text, Image, Button) and UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
	}

	public class Image : Behaviour {
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Button : Behaviour {
		public Events.UnityEvent onClick = new Events.UnityEvent();
		public bool interactable = true;
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }

		/// A copy whose listeners on objects of a cloned tree call the clone's copies.
		internal UnityEvent CloneFor(Dictionary<Object, Object> map) {
			var copy = new UnityEvent();
			// Unity's Instantiate keeps no listeners added by AddListener, but this stub carries
			// every one over to the copy, rebound to its clone where mapped.
			foreach (UnityAction call in listeners) {
				if (call.Target is Object o && map.TryGetValue(o, out Object mapped)) {
					copy.listeners.Add((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), mapped, call.Method));
				} else {
					copy.listeners.Add(call);
				}
			}
			return copy;
		}
	}
}
