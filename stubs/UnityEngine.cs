// A stand-in for the Unity engine: only the members that src/ calls, a plain physics step and the
// frame loop (Engine), so that the scripts run without the engine.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }

		/// <summary>
		/// Only a component works as the original here, since a GameObject fails the cast, while
		/// Unity also copies GameObjects.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			Component c = (Component) original;
			GameObject copy = Copy (c.gameObject, position - c.transform.position);
			copy.transform.rotation = rotation;
			Engine.Add (copy);
			return copy.components[c.gameObject.components.IndexOf (c)];
		}

		static GameObject Copy (GameObject original, Vector3 shift) {
			GameObject copy = new GameObject (original.name) { tag = original.tag };
			copy.components.Clear ();
			foreach (Component c in original.components) {
				Component k = (Component) c.MemberwiseClone ();
				k.gameObject = copy;
				copy.components.Add (k);
			}
			copy.transform.position = copy.transform.position + shift;
			copy.transform.children = original.transform.children.Select (t => Copy (t.gameObject, shift).transform).ToList ();
			return copy;
		}

		/// <summary>
		/// Only a GameObject can be destroyed here, since a component fails the cast, where Unity
		/// removes just that component.
		/// </summary>
		public static void Destroy (Object obj, float t = 0) {
			Engine.doomed[(GameObject) obj] = Engine.time + t;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			AddComponent<Transform> ();
		}

		public Transform transform { get { return (Transform) components[0]; } }

		public T AddComponent<T> () where T : Component, new () {
			T c = new T { gameObject = this };
			components.Add (c);
			return c;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D> (); } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> () where T : Component {
			return gameObject.components.OfType<T> ().FirstOrDefault ();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation;
		public List<Transform> children = new List<Transform> ();

		/// <summary>
		/// This matches direct children by exact name only, while Unity's Find also follows paths
		/// split by slashes.
		/// </summary>
		public Transform Find (string name) {
			return children.FirstOrDefault (t => t.name == name);
		}

		public Transform FindChild (string name) {
			return Find (name);
		}
	}

	public class Camera : Behaviour {
		/// <summary>
		/// Here main is a settable field, while in Unity it is a read-only property that finds the
		/// camera tagged MainCamera.
		/// </summary>
		public static Camera main;
		public Color backgroundColor;
	}

	public class SpriteRenderer : Component {
		public Color color;
	}

	public class AudioSource : Behaviour {
		float level = 1;
		public float volume { get { return level; } set { level = System.Math.Clamp (value, 0, 1); } }
	}

	public class PolygonCollider2D : Behaviour {
	}

	public class Animator : Behaviour {
		Dictionary<string, bool> bools = new Dictionary<string, bool> ();

		public void SetBool (string name, bool value) {
			bools[name] = value;
		}

		public bool GetBool (string name) {
			return bools.ContainsKey (name) && bools[name];
		}
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity;
		public float gravityScale = 1;
		public Vector2 force;

		public void AddForce (Vector2 f) {
			force = new Vector2 (force.x + f.x, force.y + f.y);
		}
	}

	public class Collision2D {
		public GameObject gameObject;
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static Vector3 zero = new Vector3 (0, 0, 0);

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
	}

	// Only a turn about z, in degrees.
	public struct Quaternion {
		float z;
		public static Quaternion identity = Euler (0, 0, 0);

		public static Quaternion Euler (float x, float y, float z) {
			return new Quaternion { z = (z % 360 + 360) % 360 };
		}

		public Vector3 eulerAngles { get { return new Vector3 (0, 0, z); } }
	}

	public struct Color {
		public float r, g, b;

		public Color (float r, float g, float b) {
			this.r = r;
			this.g = g;
			this.b = b;
		}

		public static Color Lerp (Color a, Color b, float t) {
			t = System.Math.Clamp (t, 0, 1);
			return new Color (a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t);
		}
	}

	public static class Random {
		static System.Random random = new System.Random ();
		/// <summary>
		/// This never returns 1, while Unity's value can be 1.
		/// </summary>
		public static float value { get { return (float) random.NextDouble (); } }
	}

	public static class Time {
		/// <summary>
		/// The step is fixed at 1/50 s, while Unity measures deltaTime each frame.
		/// </summary>
		public const float deltaTime = 0.02f;
	}

	public enum KeyCode { Space }

	public enum TouchPhase { Began, Stationary, Ended }

	public struct Touch {
		public TouchPhase phase;
	}

	public static class Input {
		public static int touchCount { get { return Engine.touch == null ? 0 : 1; } }

		public static Touch GetTouch (int index) {
			return new Touch { phase = Engine.touch.Value };
		}

		public static bool GetKeyDown (KeyCode key) {
			return Engine.keyDown == key;
		}

		public static bool GetKeyUp (KeyCode key) {
			return Engine.keyUp == key;
		}
	}

	public static class Debug {
		public static void Log (object message) {
			System.Console.WriteLine (message);
		}
	}

	public static class Application {
		/// <summary>
		/// This only records and prints the name, where Unity loads that scene.
		/// </summary>
		public static void LoadLevel (string name) {
			Engine.level = name;
			System.Console.WriteLine ("level loaded: " + name);
		}
	}

	// The engine's side: the scene, the input of this frame, and the frame loop.
	public static class Engine {
		public static List<GameObject> scene = new List<GameObject> ();
		public static Dictionary<GameObject, float> doomed = new Dictionary<GameObject, float> ();
		public static float time;
		public static KeyCode? keyDown, keyUp;
		public static TouchPhase? touch;
		public static string level;

		public static void Add (GameObject go) {
			scene.Add (go);
			go.transform.children.ForEach (t => Add (t.gameObject));
		}

		static void Remove (GameObject go) {
			scene.Remove (go);
			go.transform.children.ForEach (t => Remove (t.gameObject));
		}

		public static void Send (Component c, string method, params object[] args) {
			MethodInfo m = c.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) {
				m.Invoke (c, args);
			}
		}

		// One frame of 1/50 s: Start on new scripts, FixedUpdate, the physics step, Update, then the
		// input of this frame ends and what is due to be destroyed goes.
		public static void Frame () {
			List<GameObject> live = scene.ToList ();
			List<MonoBehaviour> scripts = live.SelectMany (go => go.components.OfType<MonoBehaviour> ()).Where (m => m.enabled).ToList ();
			foreach (MonoBehaviour m in scripts.Where (m => !m.started)) {
				m.started = true;
				Send (m, "Start");
			}
			scripts.ForEach (m => Send (m, "FixedUpdate"));
			float dt = Time.deltaTime;
			foreach (Rigidbody2D b in live.Select (go => go.transform.rigidbody2D).Where (b => b != null)) {
				b.velocity = new Vector2 (b.velocity.x + b.force.x * dt, b.velocity.y + (b.force.y - 9.81f * b.gravityScale) * dt);
				b.force = new Vector2 (0, 0);
				Transform t = b.transform;
				t.position = t.position + new Vector3 (b.velocity.x * dt, b.velocity.y * dt, 0);
				t.rotation = Quaternion.Euler (0, 0, t.rotation.eulerAngles.z + b.angularVelocity * dt);
			}
			scripts.ForEach (m => Send (m, "Update"));
			time += dt;
			keyDown = keyUp = null;
			touch = touch == TouchPhase.Began ? TouchPhase.Stationary : touch == TouchPhase.Ended ? null : touch;
			foreach (GameObject go in doomed.Keys.Where (go => doomed[go] <= time + 0.001f).ToList ()) {
				doomed.Remove (go);
				Remove (go);
			}
		}
	}
}
