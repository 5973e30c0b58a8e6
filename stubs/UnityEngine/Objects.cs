// Stand-in for Unity's object model (UnityEngine): game objects, components, behaviours and transforms,
// as Chained's scripts use them. Not Unity: the Player class beside it runs them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		[NonSerialized] internal bool destroyed;
		string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b) { return Alive(a) && Alive(b) ? ReferenceEquals(a, b) : Alive(a) == Alive(b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		public static Object Instantiate(Object original) { return Player.Clone(original); }
		public static void Destroy(Object obj) { Player.Destroy(obj, false); }
		public static void DestroyImmediate(Object obj) { Player.Destroy(obj, true); }
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal Transform tf;
		bool active = true;
		public int layer;
		/// <summary>
		/// Any string is accepted here, whereas Unity throws when a tag that is not defined in the
		/// project is set.
		/// </summary>
		public string tag = "Untagged";
		[NonSerialized] internal bool asset;

		public GameObject(string name = "New Game Object") {
			this.name = name;
			tf = new Transform();
			tf.go = this;
			components.Add(tf);
			Player.Register(this);
		}

		public Transform transform { get { return tf; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (tf.parent == null || tf.parent.gameObject.activeInHierarchy); } }
		internal bool InScene { get { return !asset && !destroyed; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public T GetComponent<T>() where T : Component {
			foreach (Component c in components) {
				if (c is T t && !c.destroyed) return t;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.go = this;
			components.Add(c);
			if (InScene && !Player.Building && activeInHierarchy && c is MonoBehaviour b) Player.Wake(b);
			return c;
		}

		public void SetActive(bool value) {
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (InScene && !Player.Building && was != activeInHierarchy) Player.Propagate(this, value);
		}

		public void SendMessage(string methodName) { Player.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Player.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Player.Send(this, methodName, null, false, options); }
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component {
		bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour b && b.awoken && go.InScene && go.activeInHierarchy) Player.Call(b, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component {
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Quaternion rotation { get { return parentT == null ? localRot : parentT.rotation * localRot; } }
		Vector3 lossyScale { get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public int childCount { get { return children.Count; } }

		public Vector3 position {
			get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		// Setting the parent keeps the world position.
		public Transform parent {
			get { return parentT; }
			set {
				Vector3 world = position;
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
				position = world;
			}
		}

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 world) {
			Vector3 d = Quaternion.Inverse(rotation) * (world - position), s = lossyScale;
			return new Vector3(s.x == 0f ? 0f : d.x / s.x, s.y == 0f ? 0f : d.y / s.y, s.z == 0f ? 0f : d.z / s.z);
		}

		public void Rotate(Vector3 eulerAngles) { localRot = localRot * Quaternion.Euler(eulerAngles); }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Matches a direct child's name only, whereas Unity's Transform.Find also takes a path
		/// such as "a/b" to reach deeper children.
		/// </summary>
		public Transform FindChild(string childName) { return children.Find(c => c.name == childName); }
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int frame;
		internal float until;
	}

	public sealed class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum KeyCode { None, Escape }
	public enum ThreadPriority { Low, BelowNormal, Normal, High }

	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
