// Stand-in for the part of the Unity engine's API that the game scripts call: not the engine.
// A host (the example, the tests) builds the scene in code, sets Input and calls Host.RunFrame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3 (0, 1, 0);
		public static Vector3 right => new Vector3 (1, 0, 0);
		public static Vector3 forward => new Vector3 (0, 0, 1);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator - (Vector3 a) => new Vector3 (-a.x, -a.y, -a.z);
		public static Vector3 operator * (Vector3 a, float k) => new Vector3 (a.x * k, a.y * k, a.z * k);
		internal float this [int i] => i == 0 ? x : i == 1 ? y : z;
		internal static Vector3 Scale (Vector3 a, Vector3 b) => new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 MoveTowards (Vector3 from, Vector3 to, float step)
		{
			Vector3 d = to - from;
			float length = MathF.Sqrt (d.x * d.x + d.y * d.y + d.z * d.z);
			return length <= step ? to : from + d * (step / length);
		}
	}

	public static class Mathf
	{
		public static float Abs (float v) => Math.Abs (v);
		public static float Clamp (float v, float min, float max) => Math.Clamp (v, min, max);
		public static int Clamp (int v, int min, int max) => Math.Clamp (v, min, max);
		public static float Lerp (float a, float b, float t) => a + (b - a) * Math.Clamp (t, 0, 1);
		public static float MoveTowards (float from, float to, float step) => Math.Abs (to - from) <= step ? to : from + Math.Sign (to - from) * step;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit { public Collider collider; }

	public struct LayerMask
	{
		public int value;
		public static implicit operator int (LayerMask mask) => mask.value;
		public static implicit operator LayerMask (int value) => new LayerMask { value = value };
	}

	public enum ForceMode { Impulse }

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public struct Touch { public Vector2 position; }

	/// <summary>Set by the host: the touches' screen positions, the "Horizontal" axis and the mouse buttons.</summary>
	public static class Input
	{
		public static List<Vector2> touches = new List<Vector2> ();
		public static float horizontal;
		public static bool [] mouse = new bool [2];
		public static int touchCount => touches.Count;
		public static Touch GetTouch (int i) => new Touch { position = touches [i] };
		/// <summary>
		/// The value is returned as set, with no smoothing, and other axis names give 0; Unity
		/// eases its keyboard axes toward the target and throws on an axis it does not define.
		/// </summary>
		public static float GetAxis (string axis) => axis == "Horizontal" ? horizontal : 0;
		public static bool GetMouseButton (int button) => mouse [button];
	}

	public class GameObject
	{
		public string name, tag = "Untagged";
		public int layer;
		public bool activeSelf = true;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Host.objects.Add (this);
		}

		internal bool active => activeSelf && (transform.parent == null || transform.parent.gameObject.active);
		/// <summary>
		/// Only sets the flag: no OnEnable or OnDisable runs, unlike Unity, which sends them when
		/// an object is switched on or off.
		/// </summary>
		public void SetActive (bool value) { activeSelf = value; }
		public T AddComponent<T> () where T : Component, new ()
		{
			// Awake and OnEnable are not called here or anywhere else in this stub, while Unity
			// calls them as a component is added to an active object.
			var component = new T { gameObject = this };
			components.Add (component);
			return component;
		}
		public T GetComponent<T> () where T : class => components.OfType<T> ().FirstOrDefault ();
		public static GameObject Find (string name) => Host.objects.FirstOrDefault (o => o.name == name && o.active);
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string name => gameObject.name;
		public string tag => gameObject.tag;
		public T GetComponent<T> () where T : class => gameObject.GetComponent<T> ();
	}

	public class Behaviour : Component { public bool enabled = true; }

	/// <summary>Position is the parent's position plus localPosition; the parent's rotation and scale are ignored.</summary>
	public class Transform : Component
	{
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform> ();
		public Vector3 localPosition, eulerAngles, localScale = new Vector3 (1, 1, 1);

		public Vector3 position {
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}
		public Transform parent {
			get => parentTransform;
			set {
				Vector3 world = position;
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
				position = world;
			}
		}
		public int childCount => children.Count;
		public Transform GetChild (int index) => children [index];
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		public void Invoke (string method, float seconds) => Host.invokes.Add ((Time.time + seconds, this, method));
		public static void print (object message) => Console.WriteLine (message);
		internal void Call (string method, params object [] args) =>
			GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (this, args);
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Takes the first camera on an active object, enabled or not and with any tag; Unity's
		/// Camera.main needs an enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => Host.Active<Camera> ().FirstOrDefault ();
		/// <summary>Screen points are taken as world units: a ray along +z from the camera moved by the point.</summary>
		public Ray ScreenPointToRay (Vector2 point) => new Ray (transform.position + new Vector3 (point.x, point.y, 0), Vector3.forward);
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool> ();
		public void SetBool (string name, bool value) { bools [name] = value; }
		public bool GetBool (string name) => bools.TryGetValue (name, out bool value) && value;
	}

	public class AudioClip { public string name; }

	public class AudioSource : Behaviour
	{
		public readonly List<AudioClip> played = new List<AudioClip> ();
		public void PlayOneShot (AudioClip clip) { played.Add (clip); }
	}

	/// <summary>Colliders are boxes, scaled by their object's localScale.</summary>
	public abstract class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Vector3 center;
		internal abstract Vector3 halfSize { get; }
		internal Vector3 middle => transform.position + Vector3.Scale (center, transform.localScale);
		internal Vector3 half => Vector3.Scale (halfSize, transform.localScale);
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3 (1, 1, 1);
		internal override Vector3 halfSize => size * 0.5f;
	}

	public class CapsuleCollider : Collider
	{
		public float height = 2, radius = 0.5f;
		internal override Vector3 halfSize => new Vector3 (radius, height / 2, radius);
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic, useGravity = true;
		public float mass = 1;
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public void AddForce (Vector3 force, ForceMode mode) { velocity = velocity + force * (1 / mass); }
	}

	public static class Physics
	{
		public static bool Raycast (Ray ray, out RaycastHit hit, float maxDistance)
		{
			// The mask ~0 includes layer 2, which Unity's default raycast mask leaves out.
			hit = new RaycastHit { collider = Nearest (ray.origin, ray.direction, maxDistance, ~0) };
			return hit.collider != null;
		}

		public static bool Raycast (Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
			Nearest (origin, direction, maxDistance, layerMask) != null;

		static Collider Nearest (Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
			Host.Colliders ().Where (c => (layerMask & (1 << c.gameObject.layer)) != 0)
				.Select (c => (c, distance: Entry (c, origin, direction))).Where (h => h.distance >= 0 && h.distance <= maxDistance)
				.OrderBy (h => h.distance).Select (h => h.c).FirstOrDefault ();

		/// <summary>The distance at which the ray enters the box, or -1 (also when the box holds its start).</summary>
		static float Entry (Collider c, Vector3 origin, Vector3 direction)
		{
			float enter = float.MinValue, leave = float.MaxValue;
			for (int i = 0; i < 3; i++) {
				float low = c.middle [i] - c.half [i], high = c.middle [i] + c.half [i];
				if (direction [i] == 0) {
					if (origin [i] < low || origin [i] > high)
						return -1;
				} else {
					float a = (low - origin [i]) / direction [i], b = (high - origin [i]) / direction [i];
					enter = Math.Max (enter, Math.Min (a, b));
					leave = Math.Min (leave, Math.Max (a, b));
				}
			}
			return enter >= 0 && enter <= leave ? enter : -1;
		}

		internal static Vector3 Overlap (Collider a, Collider b)
		{
			Vector3 d = a.middle - b.middle;
			return new Vector3 (a.half.x + b.half.x - Math.Abs (d.x), a.half.y + b.half.y - Math.Abs (d.y), a.half.z + b.half.z - Math.Abs (d.z));
		}

		internal static bool Overlaps (Vector3 overlap) => overlap.x > 0 && overlap.y > 0 && overlap.z > 0;

		/// <summary>
		/// One step per frame of the frame's own dt, pushing bodies out along x or y only and
		/// sending no collision messages; Unity steps physics at a fixed interval and sends
		/// OnCollision messages.
		/// </summary>
		internal static void Step (float dt)
		{
			foreach (var body in Host.Active<Rigidbody> ().Where (b => !b.isKinematic).ToList ()) {
				if (body.useGravity)
					body.velocity.y -= 9.81f * dt;
				body.position = body.position + body.velocity * dt;
				var own = body.GetComponent<Collider> ();
				if (own == null || !own.enabled)
					continue;
				foreach (var solid in Host.Colliders ().Where (c => !c.isTrigger && c.gameObject != body.gameObject)) {
					Vector3 o = Overlap (own, solid), p = body.position;
					if (!Overlaps (o))
						continue;
					float side = own.middle.x < solid.middle.x ? -1 : 1, up = own.middle.y < solid.middle.y ? -1 : 1;
					if (o.x < o.y) {
						body.position = new Vector3 (p.x + side * o.x, p.y, p.z);
						if (body.velocity.x * side < 0) body.velocity.x = 0;
					} else {
						body.position = new Vector3 (p.x, p.y + up * o.y, p.z);
						if (body.velocity.y * up < 0) body.velocity.y = 0;
					}
				}
			}
		}
	}

	/// <summary>The host's side: the scene's objects and one call that runs a frame.</summary>
	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<(float time, MonoBehaviour behaviour, string method)> invokes = new List<(float, MonoBehaviour, string)> ();
		static HashSet<EventTrigger> pressed = new HashSet<EventTrigger> ();
		static HashSet<(Collider b, Collider t)> touching = new HashSet<(Collider, Collider)> ();

		internal static IEnumerable<T> Active<T> () where T : class =>
			objects.Where (o => o.active).SelectMany (o => o.components.OfType<T> ());
		internal static IEnumerable<Collider> Colliders () => Active<Collider> ().Where (c => c.enabled);

		/// <summary>Empties the scene and resets time, input and the active scene index.</summary>
		public static void Clear ()
		{
			objects.Clear ();
			invokes.Clear ();
			pressed.Clear ();
			touching.Clear ();
			Input.touches.Clear ();
			Input.horizontal = 0;
			Input.mouse = new bool [2];
			Time.time = 0;
			SceneManager.activeIndex = 0;
		}

		/// <summary>Runs one frame: event system, Start/Update, due Invokes, the physics step and triggers.</summary>
		public static void RunFrame (float dt)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			var behaviours = Active<MonoBehaviour> ().Where (b => b.enabled).ToList ();
			foreach (var b in behaviours.Where (b => !b.started)) {
				b.started = true;
				b.Call ("Start");
			}
			// A trigger gets PointerUp as soon as no touch ray hits it, even with the finger still
			// down, and PointerDown when a touch slides onto it; Unity sends PointerUp to the
			// pressed object on release.
			var now = Input.touches.Select (p => Physics.Raycast (Camera.main.ScreenPointToRay (p), out RaycastHit hit, 1000) ? hit.collider.GetComponent<EventTrigger> () : null)
				.Where (t => t != null).ToHashSet ();
			foreach (var t in pressed.Except (now).ToList ())
				t.Run (EventTriggerType.PointerUp);
			foreach (var t in now.Except (pressed).ToList ())
				t.Run (EventTriggerType.PointerDown);
			pressed = now;
			foreach (var b in behaviours.Where (b => b.enabled && b.gameObject.active))
				b.Call ("Update");
			foreach (var due in invokes.Where (i => i.time <= Time.time).ToList ()) {
				invokes.Remove (due);
				due.behaviour.Call (due.method);
			}
			// Physics and trigger messages come after Update here; Unity runs them in its
			// fixed-step loop ahead of Update.
			Physics.Step (dt);
			var bodies = Active<Rigidbody> ().Select (b => b.GetComponent<Collider> ()).Where (c => c != null && c.enabled).ToList ();
			var inside = bodies.SelectMany (b => Colliders ().Where (t => t.isTrigger && t != b), (b, t) => (b, t))
				.Where (p => Physics.Overlaps (Physics.Overlap (p.b, p.t))).ToHashSet ();
			foreach (var p in inside)
				Send (p.b, touching.Contains (p) ? "OnTriggerStay" : "OnTriggerEnter", p.t);
			foreach (var p in touching.Except (inside))
				Send (p.b, "OnTriggerExit", p.t);
			touching = inside;
		}

		static void Send (Collider body, string message, Collider other)
		{
			// Only the body's object hears trigger messages; Unity also sends them to the
			// trigger's object.
			foreach (var b in body.gameObject.components.OfType<MonoBehaviour> ().ToList ())
				b.Call (message, other);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene { public int buildIndex; }

	/// <summary>No scene file is loaded: LoadScene only makes that index the active one.</summary>
	public static class SceneManager
	{
		internal static int activeIndex;
		public static Scene GetActiveScene () => new Scene { buildIndex = activeIndex };
		public static void LoadScene (int index) { activeIndex = index; }
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public enum EventTriggerType { PointerDown, PointerUp }

	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent
		{
			internal readonly List<Action<BaseEventData>> listeners = new List<Action<BaseEventData>> ();
			public void AddListener (Action<BaseEventData> listener) { listeners.Add (listener); }
		}

		public class Entry
		{
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent ();
		}

		public List<Entry> triggers = new List<Entry> ();

		internal void Run (EventTriggerType type)
		{
			foreach (var entry in triggers.Where (e => e.eventID == type).ToList ())
				entry.callback.listeners.ForEach (l => l (new BaseEventData ()));
		}
	}
}
