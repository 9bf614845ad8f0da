/*
 * Gives each subclass a static Instance that finds the scene object of type T on first use and
 * caches it, searching again whenever the cache is null or destroyed.
 */
using UnityEngine;

namespace ZalviZo {
	public class Singleton<T> : MonoBehaviour where T : Object {
		private static T s_instance;

		private void Awake() {
			s_instance = Instance;
		}

		private void Start() {
			s_instance = Instance;
		}

		public static T Instance {
			get {
				if (s_instance == null) {
					s_instance = (T)FindObjectOfType(typeof(T));
					return s_instance;
				}

				return s_instance;
			}
		}
	}
}
