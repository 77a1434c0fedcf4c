// A stand-in for the Unity engine, which these machines lack: only what the scripts and the start call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public class Transform {
		public Vector3 position;
	}

	public class GameObject {
		public string name;
		public Transform transform = new Transform ();
		public bool activeSelf = true;
		GameObject parent;
		List<GameObject> children = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		public GameObject (string name, GameObject parent = null) {
			this.name = name;
			this.parent = parent;
			parent?.children.Add (this);
			Engine.objects.Add (this);
		}
		public bool activeInHierarchy {
			get { return activeSelf && (parent == null || parent.activeInHierarchy); }
		}
		public void SetActive (bool value) {
			// This stub only sets the flag, while Unity also calls OnEnable or OnDisable on the
			// object's scripts when its activation changes.
			activeSelf = value;
		}
		public T AddComponent<T> () where T : Component, new () {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}
		// The object itself first, then its active children.
		public T GetComponentInChildren<T> () {
			foreach (Component component in components) {
				if (component is T found) {
					return found;
				}
			}
			foreach (GameObject child in children.Where (c => c.activeSelf)) {
				T found = child.GetComponentInChildren<T> ();
				if (found != null) {
					return found;
				}
			}
			return default (T);
		}
	}

	public class Component {
		public GameObject gameObject;
		public T GetComponentInChildren<T> () {
			return gameObject.GetComponentInChildren<T> ();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
	}

	// The host's part: the scene's objects and one frame step over them.
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static IEnumerable<Component> live {
			get { return objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components).ToList (); }
		}
		public static void newScene () {
			objects.Clear ();
			Time.timeScale = 1;
			Input.touches = new Touch[0];
			AudioSource.played.Clear ();
			Application.hasQuit = false;
		}
		// Start once before the first Update of each enabled behaviour, then Update; both are called
		// by name, as the engine does.
		public static void frame (float seconds, params Touch[] touches) {
			Time.deltaTime = seconds * Time.timeScale;
			Input.touches = touches;
			List<MonoBehaviour> behaviours = live.OfType<MonoBehaviour> ().Where (b => b.enabled).ToList ();
			foreach (MonoBehaviour behaviour in behaviours.Where (b => !b.started)) {
				behaviour.started = true;
				call (behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in behaviours) {
				call (behaviour, "Update");
			}
			Input.touches = new Touch[0];
		}
		static void call (MonoBehaviour behaviour, string name) {
			behaviour.GetType ().GetMethod (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (behaviour, null);
		}
	}

	public static class Time {
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public static class Random {
		static System.Random generator = new System.Random ();
		public static int Range (int min, int max) {
			return generator.Next (min, max);
		}
	}

	public static class Mathf {
		public static float Sqrt (float f) {
			return (float)Math.Sqrt (f);
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.Error.WriteLine (message);
		}
	}

	public static class Application {
		public static bool hasQuit;
		public static void Quit () {
			// This stub only sets a flag that Main's loop checks, while Unity's Application.Quit
			// closes the player and is ignored in the editor.
			hasQuit = true;
		}
	}

	// Kept as key=value lines in a file, so that they outlive the program.
	public static class PlayerPrefs {
		public static string path = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "Game", "PlayerPrefs.txt");
		static Dictionary<string, int> load () {
			Dictionary<string, int> values = new Dictionary<string, int> ();
			foreach (string line in File.Exists (path) ? File.ReadAllLines (path) : new string[0]) {
				string[] parts = line.Split ('=');
				values[parts[0]] = int.Parse (parts[1]);
			}
			return values;
		}
		public static int GetInt (string key) {
			load ().TryGetValue (key, out int value);
			return value;
		}
		public static void SetInt (string key, int value) {
			Dictionary<string, int> values = load ();
			values[key] = value;
			Directory.CreateDirectory (Path.GetDirectoryName (Path.GetFullPath (path)));
			File.WriteAllLines (path, values.Select (v => v.Key + "=" + v.Value));
		}
	}

	public enum TouchPhase { Began, Moved }

	public struct Touch {
		public TouchPhase phase;
		public Vector3 position;
	}

	public static class Input {
		public static Touch[] touches = new Touch[0];
	}

	public struct Ray {
		public Vector3 origin, direction;
	}

	public struct RaycastHit {
		public Collider collider;
	}

	// Orthographic, looking along z; screen points are pixels from the bottom left.
	public class Camera : Behaviour {
		public float orthographicSize = 5;
		public int pixelWidth = 480, pixelHeight = 800;
		/// <summary>
		/// This stub returns the first camera on an active object, with no tag or enabled check,
		/// while Unity returns the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main {
			get { return Engine.live.OfType<Camera> ().FirstOrDefault (); }
		}
		float halfWidth {
			get { return orthographicSize * pixelWidth / pixelHeight; }
		}
		public Ray ScreenPointToRay (Vector3 position) {
			Vector3 eye = gameObject.transform.position;
			return new Ray { origin = new Vector3 (eye.x + (position.x / pixelWidth * 2 - 1) * halfWidth,
				eye.y + (position.y / pixelHeight * 2 - 1) * orthographicSize, eye.z), direction = new Vector3 (0, 0, 1) };
		}
		public Vector3 WorldToScreenPoint (Vector3 position) {
			Vector3 eye = gameObject.transform.position;
			return new Vector3 (((position.x - eye.x) / halfWidth + 1) / 2 * pixelWidth,
				((position.y - eye.y) / orthographicSize + 1) / 2 * pixelHeight, position.z - eye.z);
		}
	}

	public abstract class Collider : Behaviour {
		// Whether the point at this offset from the centre, across the view, lies inside.
		internal abstract bool contains (float dx, float dy);
	}

	public class BoxCollider : Collider {
		public Vector3 size = new Vector3 (1, 1, 1);
		internal override bool contains (float dx, float dy) {
			return Math.Abs (dx) <= size.x / 2 && Math.Abs (dy) <= size.y / 2;
		}
	}

	// Upright along y.
	public class CapsuleCollider : Collider {
		public float radius = 0.5f;
		public float height = 2;
		internal override bool contains (float dx, float dy) {
			float beyond = Math.Max (0, Math.Abs (dy) - (height / 2 - radius));
			return dx * dx + beyond * beyond <= radius * radius;
		}
	}

	public static class Physics {
		// The ray meets each enabled collider in the plane through its centre; the nearest is hit.
		public static bool Raycast (Ray ray, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit ();
			float nearest = float.MaxValue;
			foreach (Collider collider in Engine.live.OfType<Collider> ().Where (c => c.enabled)) {
				Vector3 centre = collider.gameObject.transform.position;
				float distance = (centre.z - ray.origin.z) / ray.direction.z;
				if (distance >= 0 && distance < nearest && collider.contains (ray.origin.x + ray.direction.x * distance - centre.x,
						ray.origin.y + ray.direction.y * distance - centre.y)) {
					nearest = distance;
					hitInfo.collider = collider;
				}
			}
			return hitInfo.collider != null;
		}
	}

	// There is no sound device: Play records the source, so that the start can show it.
	public class AudioSource : Behaviour {
		public static List<AudioSource> played = new List<AudioSource> ();
		public void Play () {
			played.Add (this);
		}
	}

	public class Animator : Behaviour {
		public Dictionary<string, object> parameters = new Dictionary<string, object> ();
		public void SetInteger (string name, int value) {
			parameters[name] = value;
		}
		public void SetBool (string name, bool value) {
			parameters[name] = value;
		}
	}

	public class SpriteRenderer : Behaviour {
	}
}

namespace UnityEngine.UI {
	public class Image : Behaviour {
	}

	public class Text : Behaviour {
		public string text;
	}
}
