// Stand-in for the Unity player (UnityEngine): not the engine, a plain host that builds the scenes a
// program registers, runs frames at a fixed step and sends the scripts their messages as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public static class Player {
		public const float Step = 0.02f;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Object> doomed = new List<Object>();
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static string nextScene;
		static int frame;

		internal static bool Building { get; private set; }
		public static bool HasQuit { get; internal set; }
		public static IEnumerable<GameObject> Objects { get { return objects.FindAll(o => !o.destroyed); } }

		// Forgets every scene, object, key, pref read and clock, for a fresh start in the same process.
		public static void Reset() {
			scenes.Clear();
			objects = new List<GameObject>();
			coroutines = new List<Coroutine>();
			doomed = new List<Object>();
			keys.Clear();
			nextScene = null;
			HasQuit = false;
			frame = 0;
			Time.Reset();
			Random.seed = 0;
			PlayerPrefs.Forget();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		internal static bool HasScene(string name) { return scenes.ContainsKey(name); }
		internal static void LoadLater(string name) { nextScene = name; }

		// Destroys the current scene's objects, builds the named one, then wakes what is active in it.
		public static void LoadScene(string name) {
			foreach (GameObject go in objects.ToArray()) {
				if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			}
			coroutines.Clear();
			Building = true;
			try { scenes[name](); } finally { Building = false; }
			foreach (GameObject go in objects.ToArray()) {
				if (go.InScene && go.activeInHierarchy) WakeAll(go);
			}
		}

		// A prefab asset: outside the scene, so it gets no messages and no ray hits.
		public static void MakeAsset(GameObject go) {
			go.asset = true;
			objects.Remove(go);
			foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
		}

		public static void Press(KeyCode key) { keys.Add(key); }
		internal static bool IsPressed(KeyCode key) { return keys.Contains(key); }

		public static void Run(float seconds) {
			for (int i = 0; i < Math.Round(seconds / Step) && !HasQuit; i++) Frame();
		}

		public static void Frame() {
			frame++;
			Time.Advance(Step);
			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour b in live) {
				if (Runs(b) && !b.started) { b.started = true; Call(b, "Start"); }
			}
			foreach (MonoBehaviour b in live) {
				if (Runs(b) && b.started) Call(b, "Update");
			}
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.owner.destroyed) coroutines.Remove(c);
				else if (c.frame < frame && Time.time >= c.until) Resume(c);
			}
			foreach (MonoBehaviour b in live) {
				if (Runs(b) && b.started) Call(b, "LateUpdate");
			}
			keys.Clear();
			foreach (Object o in doomed.ToArray()) DestroyNow(o);
			doomed.Clear();
			if (nextScene != null) {
				string name = nextScene;
				nextScene = null;
				LoadScene(name);
			}
		}

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.go.InScene && b.go.activeInHierarchy; }

		static List<MonoBehaviour> Behaviours() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray()) {
				foreach (Component c in go.components) {
					if (c is MonoBehaviour b) list.Add(b);
				}
			}
			return list;
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void Wake(MonoBehaviour b) {
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b.enabled && !b.destroyed) Call(b, "OnEnable");
		}

		static void WakeAll(GameObject go) {
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour b) Wake(b);
			}
		}

		// Awake and OnEnable, or OnDisable, for an object and the children that follow its state.
		internal static void Propagate(GameObject go, bool on) {
			if (on) WakeAll(go);
			else {
				foreach (Component c in go.components.ToArray()) {
					if (c is MonoBehaviour b && b.awoken && b.enabled) Call(b, "OnDisable");
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) Propagate(child.gameObject, on);
			}
		}

		static MethodInfo Find(Type type, string name) {
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType) {
				found = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == name);
			}
			return methods[(type, name)] = found;
		}

		// Calls a message by name, private methods included; one that returns IEnumerator runs as a coroutine.
		internal static bool Call(MonoBehaviour b, string name, object arg = null, bool hasArg = false) {
			MethodInfo m = Find(b.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { hasArg ? arg : ps[0].DefaultValue };
			try {
				if (m.Invoke(b, args) is IEnumerator routine) StartCoroutine(b, routine);
			} catch (TargetInvocationException e) {
				Debug.Log(e.InnerException.GetType().Name + " in " + b.GetType().Name + "." + name + ": " + e.InnerException.Message);
			}
			return true;
		}

		internal static void Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options) {
			bool received = false;
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour b && !b.destroyed) received |= Call(b, name, arg, hasArg);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.Log("SendMessage " + name + " has no receiver!");
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		// Runs a coroutine to its next yield: a number or null waits a frame, WaitForSeconds waits scaled time.
		static void Resume(Coroutine c) {
			bool more;
			try { more = c.routine.MoveNext(); } catch (Exception e) {
				Debug.Log(e.GetType().Name + " in a coroutine of " + c.owner.GetType().Name + ": " + e.Message);
				more = false;
			}
			if (!more) { coroutines.Remove(c); return; }
			c.frame = frame;
			c.until = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds - 1e-4f : 0f;
		}

		internal static void Destroy(Object obj, bool now) {
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (now) DestroyNow(obj);
			else doomed.Add(obj);
		}

		/// <summary>
		/// Unlike Unity, destroying a behaviour or object here sends no OnDisable or OnDestroy
		/// message to the behaviours that are removed.
		/// </summary>
		static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			if (obj is Component comp) {
				// Unity refuses to destroy a Transform and logs an error, but this stub destroys
				// the whole GameObject instead.
				if (comp is Transform) { DestroyNow(comp.go); return; }
				comp.destroyed = true;
				comp.go.components.Remove(comp);
				return;
			}
			GameObject go = (GameObject)obj;
			foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		// Clones the whole hierarchy: references into it point at their twins, lists and arrays are copied.
		internal static Object Clone(Object original) {
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> twins = new List<GameObject>();
			Collect(src, map, twins);
			foreach (KeyValuePair<object, object> pair in map) Copy(pair.Key, pair.Value, map);
			GameObject root = (GameObject)map[src];
			root.transform.parentT = null;
			root.name = src.name + "(Clone)";
			objects.AddRange(twins);
			// Clones made while a scene is being built are not woken here, whereas Unity's
			// Instantiate calls Awake at once.
			if (!Building) {
				foreach (GameObject go in twins) {
					if (go.activeInHierarchy) WakeAll(go);
				}
			}
			return (Object)map[original];
		}

		static void Collect(GameObject go, Dictionary<object, object> map, List<GameObject> twins) {
			GameObject twin = (GameObject)RuntimeHelpers.GetUninitializedObject(typeof(GameObject));
			map[go] = twin;
			twins.Add(twin);
			foreach (Component c in go.components) map[c] = RuntimeHelpers.GetUninitializedObject(c.GetType());
			foreach (Transform child in go.transform.children) Collect(child.gameObject, map, twins);
		}

		static void Copy(object from, object to, Dictionary<object, object> map) {
			for (Type t = from.GetType(); t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Every field is copied, private ones included, unless it is marked
					// NonSerialized. Unity's Instantiate copies only serialized fields and leaves
					// the rest at their defaults. Dictionaries and other objects that are not
					// arrays or generic lists end up shared with the original.
					if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<object, object> map) {
			if (value == null) return null;
			if (map.TryGetValue(value, out object twin)) return twin;
			if (value is Array array) {
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType) {
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}

		internal static void Quit() {
			foreach (MonoBehaviour b in Behaviours()) {
				if (!b.destroyed) Call(b, "OnApplicationQuit");
			}
			HasQuit = true;
		}
	}
}
