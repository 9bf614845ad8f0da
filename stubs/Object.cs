// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and the serialization attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		/// The first component of the type on an object that is active in the hierarchy, in creation order.
		public static Object FindObjectOfType(Type type) {
			foreach (GameObject go in Engine.state.objects.ToArray()) {
				if (go.activeInHierarchy) {
					Component c = go.GetComponent(type);
					if (c != null) return c;
				}
			}
			return null;
		}

		static GameObject ObjectOf(Object o) { return o as GameObject ?? ((Component)o).gameObject; }

		public static T Instantiate<T>(T original) where T : Object {
			GameObject source = ObjectOf(original);
			var map = new Dictionary<Object, Object>();
			GameObject clone = Clone(source, null, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Value is Component c && !(c is Transform)) Remap(c, map);
			}
			Engine.Refresh(clone);
			return (T)map[original];
		}

		/// <summary>
		/// The rotation argument is not applied here, since Quaternion carries no components,
		/// whereas Unity's Instantiate sets the clone's rotation from it.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject source = ObjectOf(original);
			bool active = source.activeSelf;
			// Placed before it wakes, as Unity does.
			source.activeSelf = false;
			T clone = Instantiate(original);
			source.activeSelf = active;
			GameObject go = ObjectOf(clone);
			go.transform.position = position;
			go.SetActive(active);
			return clone;
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			var go = new GameObject(source.name, source.transform.GetType());
			go.activeSelf = source.activeSelf;
			go.tag = source.tag;
			go.transform.CopyLocal(source.transform);
			if (parent != null) go.transform.Attach(parent);
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				var copy = (Component)c.MemberwiseClone();
				copy.gameObject = go;
				copy.isOn = false;
				if (copy is MonoBehaviour mb) mb.ResetEngineState();
				go.components.Add(copy);
				Engine.Register(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform) Clone(child.gameObject, go.transform, map);
			return go;
		}

		/// Points every field that refers into the cloned tree, and every UnityEvent listener, at the clone's copy.
		static void Remap(Component c, Dictionary<Object, Object> map) {
			for (Type t = c.GetType(); t != typeof(Component) && t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = f.GetValue(c);
					if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
					else if (value is Events.UnityEvent e) f.SetValue(c, e.CloneFor(map));
				}
			}
		}

		/// <summary>
		/// Only a GameObject is queued here; passing a component does nothing, whereas Unity's
		/// Destroy removes that component from its object.
		/// </summary>
		public static void Destroy(Object obj) {
			GameObject go = obj as GameObject;
			if (go != null && !Engine.state.toDestroy.Contains(go)) Engine.state.toDestroy.Add(go);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		internal bool isOn;

		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent(typeof(T)) as T; }

		/// Searches this object and then its active children, depth first.
		public T GetComponentInChildren<T>() where T : class {
			T found = GetComponent<T>();
			if (found != null) return found;
			foreach (Transform child in transform) {
				if (!child.gameObject.activeSelf) continue;
				found = child.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return null;
		}

		internal virtual bool WantsOn { get { return gameObject.activeInHierarchy; } }
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }
	}

	public class Behaviour : Component {
		bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set { isEnabled = value; Engine.Sync(this); }
		}
		internal override bool WantsOn { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool activeSelf_;
		Transform trans;

		public string tag = "Untagged";

		public GameObject(string name, params Type[] types) {
			this.name = name;
			activeSelf_ = true;
			bool rect = Array.IndexOf(types, typeof(RectTransform)) >= 0;
			trans = rect ? new RectTransform() : new Transform();
			trans.gameObject = this;
			components.Add(trans);
			Engine.state.objects.Add(this);
			foreach (Type t in types) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelf_; } internal set { activeSelf_ = value; } }
		public bool activeInHierarchy { get { return !destroyed && activeSelf_ && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			if (activeSelf_ == value || destroyed) return;
			activeSelf_ = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Register(c);
			Engine.Sync(c);
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

		public Component GetComponent(Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	/// Unity's messages (Awake, OnEnable, Start, Update, ...) are found by name on the most derived type that declares them.
	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		internal List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		internal void ResetEngineState() {
			awoken = false;
			started = false;
			coroutines = new List<Coroutine>();
		}

		internal static MethodInfo FindMethod(Type type, string name) {
			if (messages.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (candidate.Name == name) { m = candidate; break; }
				}
			}
			return messages[(type, name)] = m;
		}

		internal bool HasMessage(string name) { return FindMethod(GetType(), name) != null; }

		internal void SendMessage(string name, params object[] args) {
			MethodInfo m = FindMethod(GetType(), name);
			if (m == null) return;
			try {
				m.Invoke(this, args.Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				Engine.Error(GetType().Name + "." + name + ": " + e.InnerException);
			}
		}

		internal override void EngineEnable() {
			if (!awoken) {
				awoken = true;
				SendMessage("Awake");
				if (!WantsOn) { isOn = false; return; }
			}
			SendMessage("OnEnable");
		}

		internal override void EngineDisable() {
			if (!gameObject.activeInHierarchy) StopAllCoroutines();
			SendMessage("OnDisable");
		}

		public void Invoke(string methodName, float time) {
			Engine.state.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time });
		}

		/// Runs to the first yield at once; the frame resumes it later.
		public Coroutine StartCoroutine(IEnumerator routine) {
			var co = new Coroutine { owner = this, routine = routine };
			coroutines.Add(co);
			Engine.state.coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopAllCoroutines() {
			foreach (Coroutine co in coroutines) co.done = true;
			coroutines.Clear();
		}
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal float resumeAt;
		internal int lastFrame;

		internal void Step() {
			lastFrame = Engine.state.frame;
			bool more;
			try {
				more = routine.MoveNext();
			} catch (Exception e) {
				Engine.Error("Coroutine of " + owner.GetType().Name + ": " + e);
				more = false;
			}
			if (!more) { done = true; owner.coroutines.Remove(this); return; }
			// Any yielded value other than WaitForSeconds resumes on a later frame, so yielding a
			// nested Coroutine does not wait for it to finish, as it does in Unity.
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			resumeAt = wait != null ? Time.time + wait.seconds : 0;
		}

		internal bool Due { get { return !done && Engine.state.frame > lastFrame && Time.time >= resumeAt && owner.gameObject.activeInHierarchy; } }
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
}

namespace UnityEngine.Serialization {
	/// <summary>
	/// The old name is dropped here; Unity keeps it so that data saved under that field name still
	/// loads.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class FormerlySerializedAs : Attribute { public FormerlySerializedAs(string oldName) { } }
}
