// Stand-in for Unity's engine services: Time, Input, Screen, Application, Debug, Camera, renderers, audio, GUI, JsonUtility, scenes and Analytics.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime, unscaledDeltaTime, time;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
	}

	public static class Input {
		internal static bool down;
		internal static Vector3 position;
		/// <summary>
		/// Only button 0 can report a press here and every other button always gives false, while
		/// Unity reports each mouse button.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static Vector3 mousePosition { get { return position; } }
	}

	public static class Screen {
		public static int width = 1080, height = 1920;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application {
		public static string persistentDataPath = "";
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate = -1;
	}

	public static class Debug {
		public static void Log(object message) {
			string line = message == null ? "Null" : message.ToString();
			Engine.state.log.Add(line);
			if (Engine.Output != null) Engine.Output(line);
		}
	}

	/// An orthographic camera looking along +z: orthographicSize is half the view's height in world units.
	public class Camera : Behaviour {
		public Color backgroundColor;
		public float orthographicSize = 5f;
		public static Camera main { get { return Engine.MainCamera(); } }

		float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 d = p - transform.position;
			return new Vector3(0.5f + d.x / (2 * HalfWidth), 0.5f + d.y / (2 * orthographicSize), d.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v) {
			return transform.position + new Vector3((v.x - 0.5f) * 2 * HalfWidth, (v.y - 0.5f) * 2 * orthographicSize, v.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
	}

	public class Sprite : Object {
		public Sprite(string name) { this.name = name; }
	}

	public class Material : Object {
		public Color color;
	}

	public class SpriteRenderer : Behaviour {
		public Color color = Color.white;
	}

	public static class RenderSettings {
		public static Color fogColor;
	}

	/// Plays when its object becomes active and is alive for its duration of scaled time.
	public class ParticleSystem : Component {
		public float duration = 1f;
		float startTime;
		internal override void EngineEnable() { startTime = Time.time; }
		public bool IsAlive() { return isOn && Time.time - startTime < duration; }
	}

	public class TrailRenderer : Component {
		/// <summary>
		/// Does nothing here; Unity's Clear removes the trail's existing points.
		/// </summary>
		public void Clear() { }
	}

	public class AudioSource : Behaviour {
		public void Play() { Debug.Log("AudioSource.Play " + name); }
	}

	public struct GUIStyleState { public Color textColor; }

	public enum TextAnchor { UpperLeft }

	public class GUIStyle {
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal;
	}

	public static class GUI {
		public static void Label(Rect position, string text, GUIStyle style) { Engine.state.labels.Add(text); }
	}

	/// Public fields of [Serializable] classes, handed to System.Text.Json.
	public static class JsonUtility {
		static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		/// <summary>
		/// System.Text.Json also writes public properties and skips private fields marked
		/// SerializeField, unlike Unity's JsonUtility, which works on serializable fields only.
		/// </summary>
		public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
	}
}

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		Dictionary<string, float> values = new Dictionary<string, float>();
		public bool SetFloat(string name, float value) {
			Debug.Log("AudioMixer " + this.name + " SetFloat " + name + " " + value);
			values[name] = value;
			return true;
		}
		/// <summary>
		/// A parameter never set here gives false, whereas Unity's mixer returns true with the
		/// current value of any exposed parameter.
		/// </summary>
		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
	}
}

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager {
		/// <summary>
		/// The mode is not passed on, so Additive is not told apart from Single here, unlike Unity,
		/// where Additive keeps the loaded scenes.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.LoadScene(sceneName); }
	}
}

namespace UnityEngine.Analytics {
	public static class Analytics {
		public static void CustomEvent(string eventName, IDictionary<string, object> data) {
			Debug.Log("Analytics.CustomEvent " + eventName + " " + string.Join(", ", data));
		}
		public static void Transaction(string productId, decimal amount, string currency) {
			Debug.Log("Analytics.Transaction " + productId + " " + amount + " " + currency);
		}
	}

	public static class AnalyticsEvent {
		public static void AdStart(bool rewarded, object network, string placementId) { Debug.Log("AnalyticsEvent.AdStart " + placementId); }
		public static void AdComplete(bool rewarded, object network, string placementId) { Debug.Log("AnalyticsEvent.AdComplete " + placementId); }
		public static void AdSkip(bool rewarded, object network, string placementId) { Debug.Log("AnalyticsEvent.AdSkip " + placementId); }
	}
}
