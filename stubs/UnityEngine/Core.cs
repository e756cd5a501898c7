// Stand-in for the Unity engine, the host of the game's scripts: not the engine, only the members
// the scripts call. Objects, components, the transform hierarchy and the messages Unity sends by
// name. Host, at the bottom, is the stand-in's own API (not Unity's): the example and the tests
// register scenes with it and step the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }

		// Destroyed at the end of the frame.
		public static void Destroy(Object obj) {
			Host.destroyqueue.Add(obj);
		}

		// Only a root, or a component on a root, is kept, as in Unity.
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target is Component c ? c.gameObject : (GameObject)target;
			if (go.transform.parent == null) {
				go.scene = Host.kept;
			}
		}

		public static T FindObjectOfType<T>() where T : Object {
			foreach (GameObject go in Host.objects.ToArray()) {
				if (go.activeInHierarchy) {
					T t = go.GetComponent<T>();
					if (t != null) return t;
				}
			}
			return null;
		}

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b) {
			bool anull = a is null || a.destroyed, bnull = b is null || b.destroyed;
			return anull || bnull ? anull && bnull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object o) {
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal Scene scene;
		bool active = true;
		public Transform transform;

		public GameObject(string name) {
			this.name = name;
			scene = Host.scenefornew;
			Host.objects.Add(this);
			transform = AddComponent<Transform>();
		}


		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			active = value;
			if (value) Host.Awaken(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour) Host.Awaken(this);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T t) return t;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> list = new List<T>();
			Collect(transform, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> list) {
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.components) {
				if (c is T tc) list.Add(tc);
			}
			foreach (Transform child in t.children) Collect(child, includeInactive, list);
		}

		// Active objects only.
		public static GameObject Find(string name) {
			foreach (GameObject go in Host.objects) {
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
	}

	// Translation only.
	public class Transform : Component {
		Transform par;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;

		public Transform parent {
			get { return par; }
			set { SetParent(value, true); }
		}

		public Vector3 position {
			get { return par == null ? localPosition : par.position + localPosition; }
			set { localPosition = par == null ? value : value - par.position; }
		}

		public void SetParent(Transform p, bool worldPositionStays) {
			Vector3 pos = position;
			if (par != null) {
				// an object taken out of a hierarchy stays in its root's scene
				gameObject.scene = Root().gameObject.scene;
				par.children.Remove(this);
			}
			par = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) position = pos;
		}

		Transform Root() {
			return par == null ? this : par.Root();
		}

		public Vector3 TransformPoint(Vector3 p) {
			return position + p;
		}

		public Vector3 InverseTransformPoint(Vector3 p) {
			return p - position;
		}
	}

	public static class Host {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyqueue = new List<Object>();
		internal static readonly Scene kept = new Scene("DontDestroyOnLoad");
		internal static Scene active, scenefornew;
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static List<(MonoBehaviour mb, IEnumerator co)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool building;
		internal static string pending;

		// Clears every object, scene, coroutine and engine setting.
		public static void Reset() {
			objects.Clear();
			destroyqueue.Clear();
			builders.Clear();
			coroutines.Clear();
			pending = null;
			Time.timeScale = 1;
			Input.mousePosition = Vector3.zero;
		}

		// What a scene file would hold: build() makes the scene's objects.
		public static void RegisterScene(string name, Action build) {
			builders[name] = build;
		}

		public static void LoadFirstScene(string name) {
			Build(name);
		}

		// One frame: a scene load asked for earlier, Start, Update, coroutines, LateUpdate, then
		// the destroys of the frame.
		public static void Step(float dt) {
			if (pending != null) {
				string name = pending;
				pending = null;
				foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) DestroyNow(root);
				Build(name);
			}
			Time.deltaTime = dt * Time.timeScale;
			// a coroutine first resumes on the frame after its start
			var resumed = coroutines.ToArray();
			foreach (MonoBehaviour mb in Live()) {
				if (!mb.started && Alive(mb)) {
					mb.started = true;
					if (Send(mb, "Start") is IEnumerator co && co.MoveNext()) coroutines.Add((mb, co));
				}
			}
			SendAll("Update");
			foreach (var c in resumed) {
				if (c.mb.destroyed || !c.co.MoveNext()) coroutines.Remove(c);
			}
			SendAll("LateUpdate");
			foreach (Object obj in destroyqueue.ToArray()) DestroyNow(obj);
			destroyqueue.Clear();
			Input.EndFrame();
		}

		// Sends a message to every enabled behaviour on an active object.
		public static void SendAll(string message, params object[] args) {
			foreach (MonoBehaviour mb in Live()) {
				if (Alive(mb)) Send(mb, message, args);
			}
		}

		public static void Send(GameObject go, string message, params object[] args) {
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(false)) {
				if (mb.gameObject == go && mb.enabled) Send(mb, message, args);
			}
		}

		static void Build(string name) {
			scenefornew = new Scene(name);
			building = true;
			builders[name]();
			building = false;
			foreach (GameObject root in scenefornew.GetRootGameObjects()) Awaken(root);
			active = scenefornew;
		}

		// Awake for the behaviours of an active object and its children, once each.
		internal static void Awaken(GameObject go) {
			if (building || !go.activeInHierarchy) return;
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(false)) {
				if (!mb.awoken) {
					mb.awoken = true;
					Send(mb, "Awake");
				}
			}
		}

		static List<MonoBehaviour> Live() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects) {
				foreach (Component c in go.components) {
					if (c is MonoBehaviour mb) list.Add(mb);
				}
			}
			return list;
		}

		static bool Alive(MonoBehaviour mb) {
			return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		static object Send(MonoBehaviour mb, string message, params object[] args) {
			if (!methods.TryGetValue((mb.GetType(), message), out MethodInfo m)) {
				m = mb.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods[(mb.GetType(), message)] = m;
			}
			if (m == null || m.GetParameters().Length != args.Length) return null;
			try {
				return m.Invoke(mb, args);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			obj.destroyed = true;
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components) c.destroyed = true;
				go.transform.SetParent(null, false);
				objects.Remove(go);
			} else if (obj is Component c) {
				c.gameObject.components.Remove(c);
			}
		}
	}
}
