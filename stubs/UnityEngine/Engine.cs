// Stand-in of Unity's runtime: input, raycasts, prefs, resources, logging and the frame loop.
// Not Unity. Engine is the host's part (examples/Player and the tests); the rest keeps Unity's names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

	public static class Engine {
		/// <summary>
		/// Each Step adds a fixed 0.02 s to time, unlike Unity, whose frame time varies.
		/// </summary>
		const float deltaTime = 0.02f;
		public static float time { get; private set; }
		static List<Component> components = new List<Component>();
		static List<KeyValuePair<float, IEnumerator>> coroutines = new List<KeyValuePair<float, IEnumerator>>();
		static bool mouseHeld;

		internal static void Register(Component c) { components.Add(c); }

		// Starts an empty scene again, with the saved prefs read anew as on the next run.
		public static void Reset() {
			components.Clear();
			coroutines.Clear();
			time = 0;
			mouseHeld = false;
			Input.mousePosition = new Vector3();
			Input.held = false;
			PlayerPrefs.Reload();
		}

		public static void SetMouse(float x, float y, bool held) {
			Input.mousePosition = new Vector3(x, y, 0);
			mouseHeld = held;
		}

		// One frame: Awake, Start, OnMouseDown, Update, then the coroutines that are due.
		public static void Step() {
			Input.down = mouseHeld && !Input.held;
			Input.up = !mouseHeld && Input.held;
			Input.held = mouseHeld;
			components.RemoveAll(c => c.destroyed);
			List<MonoBehaviour> scripts = components.OfType<MonoBehaviour>().ToList();
			foreach(MonoBehaviour s in scripts.Where(s => !s.awoken)) {
				s.awoken = true;
				Call(s, "Awake");
			}
			foreach(MonoBehaviour s in scripts) {
				if(!s.started && Live(s)) {
					s.started = true;
					Call(s, "Start");
				}
			}
			RaycastHit hit;
			if(Input.down && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 10000f)) {
				foreach(MonoBehaviour s in hit.collider.gameObject.components.OfType<MonoBehaviour>().ToList()) {
					Call(s, "OnMouseDown");
				}
			}
			foreach(MonoBehaviour s in scripts) {
				if(s.started && Live(s)) {
					Call(s, "Update");
				}
			}
			time += deltaTime;
			// A coroutine started in this frame's Awake, Start, OnMouseDown or Update that yields
			// null, or anything but WaitForSeconds, becomes due once time advances. It therefore
			// resumes in the same Step, whereas Unity resumes it in the next frame.
			foreach(KeyValuePair<float, IEnumerator> c in coroutines.Where(c => c.Key <= time).ToList()) {
				coroutines.Remove(c);
				Resume(c.Value);
			}
		}

		static bool Live(MonoBehaviour s) { return s.enabled && !s.destroyed && s.gameObject.activeInHierarchy; }

		internal static void StartCoroutine(IEnumerator routine) { Resume(routine); }

		static void Resume(IEnumerator routine) {
			if(routine.MoveNext()) {
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				coroutines.Add(new KeyValuePair<float, IEnumerator>(time + (wait == null ? 0 : wait.seconds), routine));
			}
		}

		static void Call(MonoBehaviour s, string method) {
			MethodInfo m = s.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try {
				m?.Invoke(s, null);
			} catch(TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static IEnumerable<Collider> colliders {
			get { return components.OfType<Collider>().Where(c => !c.destroyed && c.gameObject.activeInHierarchy); }
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Input {
		internal static bool held, down, up;
		public static bool multiTouchEnabled;
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// The button number is ignored: every button reports the one simulated mouse, unlike
		/// Unity.
		/// </summary>
		public static bool GetMouseButton(int button) { return held; }
		public static bool GetMouseButtonDown(int button) { return down; }
		public static bool GetMouseButtonUp(int button) { return up; }
	}

	// Looks along z; a screen point maps one to one onto world x, y.
	public class Camera {
		public static readonly Camera main = new Camera();

		public Ray ScreenPointToRay(Vector3 position) {
			return new Ray { origin = new Vector3(position.x, position.y, -10) };
		}
	}

	public static class Physics {
		// Hits the nearest collider whose unit square around its object's position the ray crosses.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
			hitInfo = new RaycastHit();
			float nearest = distance;
			foreach(Collider c in Engine.colliders) {
				Vector3 p = c.transform.position;
				float along = p.z - ray.origin.z;
				if(Math.Abs(p.x - ray.origin.x) <= 0.5f && Math.Abs(p.y - ray.origin.y) <= 0.5f && along >= 0 && along <= nearest) {
					nearest = along;
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}
	}

	// Kept in a file in the working directory, so progress outlives the program.
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> prefs;

		static Dictionary<string, int> Prefs {
			get {
				if(prefs == null) {
					prefs = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
				}
				return prefs;
			}
		}

		internal static void Reload() { prefs = null; }
		public static int GetInt(string key) { return Prefs.TryGetValue(key, out int value) ? value : 0; }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void Save() { File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value)); }

		public static void DeleteAll() {
			prefs = new Dictionary<string, int>();
			File.Delete(file);
		}
	}

	public static class Application {
		/// <summary>
		/// Settable here; in Unity, loadedLevelName is read-only and gives the loaded scene.
		/// </summary>
		public static string loadedLevelName = "";
	}

	// Text assets are the .txt files in Resources/ beside the program.
	public static class Resources {
		public static T Load<T>(string path) where T : Object {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } as T : null;
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
	}
}
