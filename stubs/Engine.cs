// Stand-in for the Unity player loop: object life, scene loading, frames, Invoke, coroutines, 2D contacts, input and a text screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine {
	public static class Engine {
		internal class Invocation { public MonoBehaviour target; public string method; public float due; }

		internal class State {
			public List<GameObject> objects = new List<GameObject>();
			public List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			public List<Invocation> invokes = new List<Invocation>();
			public List<Coroutine> coroutines = new List<Coroutine>();
			public List<(float due, Action action)> scheduled = new List<(float, Action)>();
			public List<GameObject> toDestroy = new List<GameObject>();
			public HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
			public Queue<string> scenesToLoad = new Queue<string>();
			public List<string> labels = new List<string>();
			public List<string> log = new List<string>();
			public List<string> errors = new List<string>();
			public Vector3? tap;
			public int frame, building;
			public bool loading;
			public float unscaledTime, fixedTime;
		}

		internal static State state = new State();
		static Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static List<(FieldInfo field, object value)> statics;

		/// Every Debug.Log line since the last reset.
		public static IReadOnlyList<string> Log { get { return state.log; } }
		/// Exceptions thrown by the game's messages since the last reset (Unity logs them and goes on).
		public static IReadOnlyList<string> Errors { get { return state.errors; } }
		public static Action<string> Output;

		/// The loaded objects of that name, in creation order.
		public static IEnumerable<GameObject> Objects(string name) { return state.objects.Where(o => o.name == name).ToList(); }

		public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }

		/// Unloads everything and puts every static field of the game's and the stand-ins' types back to its first value.
		public static void Reset(params Assembly[] game) {
			if (statics == null) {
				statics = new List<(FieldInfo, object)>();
				var types = game.Append(typeof(Engine).Assembly).SelectMany(a => a.GetTypes()).ToList();
				var closed = types.SelectMany(t => Bases(t)).Where(t => t.IsConstructedGenericType).Distinct();
				foreach (Type t in types.Where(t => !t.ContainsGenericParameters).Concat(closed)) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.IsLiteral || f.IsInitOnly || f.DeclaringType == typeof(Engine)) continue;
						bool generic = t.IsConstructedGenericType;
						statics.Add((f, generic ? (f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null) : f.GetValue(null)));
					}
				}
			} else {
				foreach (var (field, value) in statics) field.SetValue(null, value);
			}
			state = new State();
		}

		static IEnumerable<Type> Bases(Type t) { for (Type b = t.BaseType; b != null; b = b.BaseType) yield return b; }

		/// Loads a scene as Unity does: builds all its objects, then wakes those that are active; a scene asked for meanwhile follows.
		public static void LoadScene(string name) {
			state.scenesToLoad.Enqueue(name);
			if (state.loading) return;
			state.loading = true;
			while (state.scenesToLoad.Count > 0) {
				string scene = state.scenesToLoad.Dequeue();
				int first = state.objects.Count;
				state.building++;
				sceneBuilders[scene]();
				state.building--;
				foreach (GameObject go in state.objects.Skip(first).ToList()) {
					if (go.transform.parent == null) Refresh(go);
				}
			}
			state.loading = false;
		}

		internal static void Register(Component c) {
			if (c is MonoBehaviour mb) state.behaviours.Add(mb);
		}

		internal static void Error(string message) {
			state.errors.Add(message);
			Debug.Log("Exception in " + message);
		}

		/// Brings a component's Awake/OnEnable/OnDisable in line with its object's state.
		internal static void Sync(Component c) {
			if (state.building > 0 || c.gameObject == null) return;
			bool want = c.WantsOn && !c.destroyed;
			if (want && !c.isOn) { c.isOn = true; c.EngineEnable(); }
			else if (!want && c.isOn) { c.isOn = false; c.EngineDisable(); }
		}

		internal static void Refresh(GameObject go) {
			if (state.building > 0) return;
			foreach (Component c in go.components.ToArray()) Sync(c);
			foreach (Transform child in go.transform) Refresh(child.gameObject);
		}

		/// Queues a tap at a screen position: GetMouseButtonDown(0) is true during the next frame.
		public static void Tap(float x, float y) { state.tap = new Vector3(x, y, 0); }

		public static void Schedule(float seconds, Action action) { state.scheduled.Add((state.unscaledTime + seconds, action)); }

		public static void RunSeconds(float seconds) {
			for (int i = 0, n = Mathf.RoundToInt(seconds * 60); i < n; i++) Frame();
		}

		static IEnumerable<MonoBehaviour> Live(string message) {
			foreach (MonoBehaviour mb in state.behaviours.ToArray()) {
				if (mb.isOn && mb.awoken && !mb.destroyed && mb.HasMessage(message)) yield return mb;
			}
		}

		public static void Frame() {
			state.frame++;
			Input.down = state.tap.HasValue;
			if (state.tap.HasValue) Input.position = state.tap.Value;
			state.tap = null;
			// Every frame counts as exactly 1/60 s of unscaled time, whatever time really passes,
			// whereas in Unity Time.unscaledDeltaTime is the measured length of the last frame.
			Time.unscaledDeltaTime = 1f / 60f;
			Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
			state.unscaledTime += Time.unscaledDeltaTime;
			Time.time += Time.deltaTime;
			while (state.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f) {
				state.fixedTime += Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Live("FixedUpdate")) mb.SendMessage("FixedUpdate");
				PhysicsStep();
			}
			for (int i = 0; i < state.behaviours.Count; i++) {
				MonoBehaviour mb = state.behaviours[i];
				if (!mb.started && mb.isOn && mb.awoken && !mb.destroyed) { mb.started = true; mb.SendMessage("Start"); }
			}
			foreach (MonoBehaviour mb in Live("Update")) if (mb.started) mb.SendMessage("Update");
			foreach (Invocation inv in state.invokes.Where(i => i.due <= Time.time).ToList()) {
				state.invokes.Remove(inv);
				if (!inv.target.destroyed) inv.target.SendMessage(inv.method);
			}
			foreach (var item in state.scheduled.Where(s => s.due <= state.unscaledTime).ToList()) {
				state.scheduled.Remove(item);
				item.action();
			}
			foreach (Coroutine co in state.coroutines.ToArray()) if (co.Due) co.Step();
			state.coroutines.RemoveAll(co => co.done);
			foreach (MonoBehaviour mb in Live("LateUpdate")) if (mb.started) mb.SendMessage("LateUpdate");
			state.labels.Clear();
			foreach (MonoBehaviour mb in Live("OnGUI")) if (mb.started) mb.SendMessage("OnGUI");
			foreach (GameObject go in state.toDestroy.ToArray()) DestroyNow(go);
			state.toDestroy.Clear();
			Input.down = false;
		}

		static void DestroyNow(GameObject go) {
			foreach (Transform child in go.transform) DestroyNow(child.gameObject);
			go.SetActive(false);
			foreach (Component c in go.components) {
				if (c is MonoBehaviour mb) { mb.SendMessage("OnDestroy"); state.behaviours.Remove(mb); }
				c.destroyed = true;
			}
			go.transform.Attach(null);
			go.destroyed = true;
			state.objects.Remove(go);
		}

		/// Moves bodies to their MovePosition targets, then reports each pair that has just started to overlap.
		static void PhysicsStep() {
			foreach (GameObject go in state.objects.ToArray()) {
				Rigidbody2D body = go.GetComponent<Rigidbody2D>();
				if (body != null && body.target.HasValue) {
					go.transform.position = new Vector3(body.target.Value.x, body.target.Value.y, go.transform.position.z);
					body.target = null;
				}
			}
			var colliders = state.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider2D>())
				.Where(c => c.enabled).Select(c => (collider: c, body: c.Body)).ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			var entered = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					if (colliders[i].body == null && colliders[j].body == null || colliders[i].body == colliders[j].body) continue;
					Collider2D a = colliders[i].collider, b = colliders[j].collider;
					if (!Collider2D.Overlap(a, b)) continue;
					now.Add((a, b));
					if (!state.contacts.Contains((a, b))) entered.Add((a, b));
				}
			}
			state.contacts = now;
			foreach (var (a, b) in entered) {
				Collision(a, b);
				Collision(b, a);
			}
		}

		static void Collision(Collider2D self, Collider2D other) {
			// The normal here is the unit direction from the other object's centre to this one's,
			// whereas Unity gives contact normals worked out from the collider shapes.
			Vector3 normal = (self.transform.position - other.transform.position).normalized;
			var collision = new Collision2D(other.transform, normal);
			foreach (Component c in self.gameObject.components.ToArray()) {
				if (c is MonoBehaviour mb && !mb.destroyed) mb.SendMessage("OnCollisionEnter2D", collision);
			}
		}

		internal static Camera MainCamera() {
			foreach (GameObject go in state.objects) {
				// Unity's Camera.main takes only an enabled camera, but this check ignores whether
				// the Camera component is enabled; only the object's activity counts.
				if (go.tag == "MainCamera" && go.activeInHierarchy) {
					Camera cam = go.GetComponent<Camera>();
					if (cam != null) return cam;
				}
			}
			return null;
		}

		/// Active, and for a UI object, inside the screen (menu screens slide off it to either side).
		static bool Visible(GameObject go) {
			if (!go.activeInHierarchy) return false;
			if (!(go.transform is RectTransform)) return true;
			Vector3 p = go.transform.position;
			return p.x > -1 && p.x < Screen.width + 1;
		}

		/// Presses the nth visible Button named name, as a user would, then runs one frame.
		public static string Click(string name, int n) {
			var named = state.objects.Where(o => o.name == name && o.GetComponent<UI.Button>() != null).ToList();
			var visible = named.Where(o => Visible(o) && o.GetComponent<UI.Button>().enabled).ToList();
			if (named.Count == 0) return "no button named " + name;
			if (visible.Count < n) return "button " + name + (n > 1 ? " " + n : "") + " is hidden";
			UI.Button button = visible[n - 1].GetComponent<UI.Button>();
			if (!button.interactable) return "button " + name + " is disabled";
			button.onClick.Invoke();
			Frame();
			return "clicked " + name;
		}

		static readonly string[] worldTags = { "Planet", "Player", "portal", "reflector" };

		/// What a person would see now: background, UI texts, buttons, partial images, GUI labels and the world objects on camera.
		public static string Describe() {
			var text = new StringBuilder();
			Camera cam = MainCamera();
			if (cam != null) text.AppendLine("background " + cam.backgroundColor);
			foreach (GameObject go in state.objects.Where(Visible)) {
				foreach (Component c in go.components) {
					if (c is UI.Text t && t.enabled) text.AppendLine("text " + go.name + ": " + t.text);
					if (c is UI.Button b && b.enabled) text.AppendLine("button " + go.name + (b.interactable ? "" : " (disabled)"));
					if (c is UI.Image img && img.enabled) {
						string shown = "";
						if (img.fillAmount < 1) shown += string.Format(" filled {0:0.00}", img.fillAmount);
						if (img.sprite != null) shown += " sprite " + img.sprite.name;
						if (go.transform is RectTransform r && (r.sizeDelta.x < Screen.width || r.sizeDelta.y < Screen.height)) shown += string.Format(" size {0:0.#} x {1:0.#}", r.sizeDelta.x, r.sizeDelta.y);
						if (shown.Length > 0) text.AppendLine("image " + go.name + shown);
					}
				}
			}
			foreach (string label in state.labels) text.AppendLine("label " + label);
			if (cam != null) {
				foreach (GameObject go in state.objects.Where(o => o.activeInHierarchy && Array.IndexOf(worldTags, o.tag) >= 0)) {
					Vector3 v = cam.WorldToViewportPoint(go.transform.position);
					if (v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1 && v.z > 0) text.AppendLine(go.tag + " " + go.name + " at " + go.transform.position);
				}
			}
			return text.ToString();
		}
	}
}
