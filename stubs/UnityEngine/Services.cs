// Stand-in for Unity's services (UnityEngine): time, input, prefs, application, cameras, physics and the
// drawing components. Nothing is drawn; physics is spheres; the camera projects orthographically.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale = 1f;
		internal static float time;

		internal static void Advance(float step) {
			// This advances by the fixed step rather than by the wall clock, unlike Unity's
			// realtimeSinceStartup.
			realtimeSinceStartup += step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}

		internal static void Reset() { deltaTime = realtimeSinceStartup = time = 0f; timeScale = 1f; }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Input {
		public static bool GetKeyDown(KeyCode key) { return Player.IsPressed(key); }
	}

	public static class Screen {
		/// <summary>
		/// The screen is a fixed 800 by 480, where Unity reports the real display or window size.
		/// </summary>
		public static int width { get { return 800; } }
		public static int height { get { return 480; } }
	}

	// Kept in memory, read at first use and written on Save, in the file that CHAINED_PREFS names
	// (by default .chained/prefs in the home folder).
	public static class PlayerPrefs {
		static Dictionary<string, string> data;

		static string FilePath {
			get {
				return Environment.GetEnvironmentVariable("CHAINED_PREFS")
					?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".chained", "prefs");
			}
		}

		static Dictionary<string, string> Data {
			get {
				if (data == null) {
					data = new Dictionary<string, string>();
					if (File.Exists(FilePath)) {
						foreach (string line in File.ReadAllLines(FilePath)) {
							int tab = line.IndexOf('\t');
							if (tab > 0) data[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
					}
				}
				return data;
			}
		}

		internal static void Forget() { data = null; }
		public static int GetInt(string key, int defaultValue = 0) { return Data.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static void SetInt(string key, int value) { Data[key] = value.ToString(); }
		public static string GetString(string key, string defaultValue = "") { return Data.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Data[key] = value; }
		public static void DeleteAll() { Data.Clear(); }

		public static void Save() {
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(FilePath)));
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Data) lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(FilePath, lines);
		}
	}

	public sealed class AsyncOperation {
		public bool allowSceneActivation;
	}

	public static class Application {
		public static bool isEditor { get { return false; } }
		public static ThreadPriority backgroundLoadingPriority;
		public static void Quit() { Player.Quit(); }
		public static bool CanStreamedLevelBeLoaded(string name) { return Player.HasScene(name); }
		public static void LoadLevel(string name) { Player.LoadLater(name); }
		/// <summary>
		/// allowSceneActivation is ignored, and the scene always loads at the end of a frame,
		/// whereas Unity holds activation while it is false.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string name) { Player.LoadLater(name); return new AsyncOperation(); }
		/// <summary>
		/// This writes no file, unlike Unity.
		/// </summary>
		public static void CaptureScreenshot(string filename) { }
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5f;

		public static Camera main {
			get {
				foreach (GameObject go in Player.Objects) {
					Camera c = go.GetComponent<Camera>();
					if (c != null && go.tag == "MainCamera" && go.activeInHierarchy) return c;
				}
				return null;
			}
		}

		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		public Ray ScreenPointToRay(Vector3 position) {
			Transform t = transform;
			Vector3 origin = t.position + t.right * ((position.x - Screen.width * 0.5f) * UnitsPerPixel) + t.up * ((position.y - Screen.height * 0.5f) * UnitsPerPixel);
			return new Ray(origin, t.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 d = position - transform.position;
			return new Vector3(Screen.width * 0.5f + Vector3.Dot(d, transform.right) / UnitsPerPixel, Screen.height * 0.5f + Vector3.Dot(d, transform.up) / UnitsPerPixel, Vector3.Dot(d, transform.forward));
		}
	}

	// A sphere about its transform.
	public class Collider : Component {
		public bool enabled = true;
		public float radius = 0.5f;

		// A ray that starts inside the sphere doesn't hit it.
		internal bool Cast(Ray ray, float maxDistance, out RaycastHit hit) {
			hit = new RaycastHit { collider = this };
			Vector3 oc = ray.origin - transform.position;
			float b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - radius * radius, disc = b * b - c;
			if (c < 0f || disc < 0f) return false;
			hit.distance = -b - (float)Math.Sqrt(disc);
			hit.point = ray.origin + ray.direction * hit.distance;
			return hit.distance >= 0f && hit.distance <= maxDistance;
		}

		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Cast(ray, maxDistance, out hit); }
	}

	public static class Physics {
		static List<Collider> Colliders() {
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Player.Objects) {
				Collider c = go.GetComponent<Collider>();
				if (c != null && c.enabled && go.activeInHierarchy) list.Add(c);
			}
			return list;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask = ~0) {
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders()) {
				if (((1 << c.gameObject.layer) & layerMask) != 0 && c.Cast(ray, maxDistance, out RaycastHit hit)) hits.Add(hit);
			}
			// Hits come back nearest first, while Unity gives no order for RaycastAll.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			// The layer mask is all ones, so objects on Unity's Ignore Raycast layer are hit too,
			// unlike Unity's default mask.
			RaycastHit[] hits = RaycastAll(ray, maxDistance);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return RaycastAll(ray, maxDistance, layerMask).Length > 0; }

		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			return Colliders().FindAll(c => Vector3.Distance(c.transform.position, position) <= radius + c.radius).ToArray();
		}
	}

	public class Texture : Object { }
	public class RenderTexture : Texture { }

	public class Material {
		public Texture mainTexture;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		Material mat;
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
	}

	public class LineRenderer : Renderer {
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class ParticleSystem : Component {
		public Color startColor;
		public int emitted;
		public void Emit(int count) { emitted += count; }
	}

	public static class Gizmos {
		public static Color color;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
