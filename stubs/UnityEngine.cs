// Stand-in for the Unity engine, which doesn't run here: the members that src/ calls, done in plain
// C# as Unity does them, plus Engine, the host's part (a new scene, one frame of dt), and Input.held.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine {
	public class SerializeField : Attribute { }
	public enum KeyCode { Escape }
	public enum RigidbodyConstraints { None }

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
		public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";

		public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta) {
			N.Vector3 c = current, t = target;
			float a = c.Length(), b = t.Length();
			N.Vector3 cn = c / a, tn = t / b;
			float angle = MathF.Acos(Math.Clamp(N.Vector3.Dot(cn, tn), -1, 1));
			N.Vector3 dir = angle <= maxRadiansDelta ? tn
				: (cn * MathF.Sin(angle - maxRadiansDelta) + tn * MathF.Sin(maxRadiansDelta)) / MathF.Sin(angle);
			return dir * (a + Math.Clamp(b - a, -maxMagnitudeDelta, maxMagnitudeDelta));
		}
	}

	public struct Quaternion {
		internal N.Quaternion q;
		const float Rad = MathF.PI / 180;
		public static Quaternion Euler(float x, float y, float z) =>
			new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(y * Rad, x * Rad, z * Rad) };
		public static Quaternion LookRotation(Vector3 forward) {
			N.Vector3 f = forward;
			return Euler(-MathF.Asin(f.Y / f.Length()) / Rad, MathF.Atan2(f.X, f.Z) / Rad, 0);
		}
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };
		public static Vector3 operator *(Quaternion a, Vector3 v) => N.Vector3.Transform(v, a.q);
		internal Quaternion inverse => new Quaternion { q = N.Quaternion.Inverse(q) };
		internal Vector3 eulerAngles {
			get {
				Vector3 f = this * Vector3.forward, r = this * new Vector3(1, 0, 0), u = this * Vector3.up;
				float Deg(float a) => (a / Rad % 360 + 360) % 360;
				return new Vector3(Deg(-MathF.Asin(Math.Clamp(f.y, -1, 1))), Deg(MathF.Atan2(f.x, f.z)), Deg(MathF.Atan2(r.y, u.y)));
			}
		}
	}

	public static class Mathf {
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
		public static float LerpAngle(float a, float b, float t) => Lerp(a, a + ((b - a) % 360 + 540) % 360 - 180, t);
	}

	public static class Time {
		public static float deltaTime, time;
	}

	public static class Input {
		public static readonly HashSet<KeyCode> held = new();
		public static bool GetKey(KeyCode key) => held.Contains(key);
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Values live only in this dictionary for the life of the process, while Unity saves them
		/// between runs.
		/// </summary>
		static readonly Dictionary<string, object> prefs = new();
		public static int GetInt(string key) => prefs.TryGetValue(key, out var v) && v is int i ? i : 0;
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static string GetString(string key) => prefs.TryGetValue(key, out var v) && v is string s ? s : "";
		public static void SetString(string key, string value) => prefs[key] = value;
		public static void DeleteAll() => prefs.Clear();
	}

	public static class Application {
		public static string loadedLevelName;
		// Scenes are not written: the load is recorded and printed.
		public static void LoadLevel(string name) {
			loadedLevelName = name;
			Console.WriteLine("LoadLevel " + name);
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Object {
		public string name;
		/// <summary>
		/// True for any non-null reference; Unity also gives false for a destroyed object.
		/// </summary>
		public static implicit operator bool(Object o) => o != null;
	}

	public class GameObject : Object {
		internal static readonly List<GameObject> all = new();
		internal readonly List<Component> components = new();
		public string tag;
		public bool activeSelf = true;
		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		internal bool active => activeSelf && (transform.parent == null || transform.parent.gameObject.active);

		public GameObject(string name) {
			this.name = name;
			AddComponent<Transform>();
			all.Add(this);
		}
		public T AddComponent<T>() where T : Component, new() {
			// Nothing is called on the new component here; Unity calls Awake and OnEnable at once
			// on an active object, while here OnEnable and Start wait for the next Engine.Frame.
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);
		public void SetActive(bool value) {
			// Deactivating sends no OnDisable here, unlike Unity.
			if (value && !activeSelf) SendMessage("OnEnable");
			activeSelf = value;
		}
		public void SendMessage(string methodName, object value = null) {
			foreach (var b in components.ToArray())
				(b as MonoBehaviour)?.Call(methodName, value);
		}
		public static GameObject Find(string name) => all.Find(g => g.active && g.name == name);
		/// <summary>
		/// A tag that was never set gives null in this stub, unlike Unity, which throws for a tag
		/// that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => all.Find(g => g.active && g.tag == tag);
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : Component {
			T found = GetComponent<T>();
			foreach (Transform child in transform)
				found = found ?? child.GetComponentInChildren<T>();
			return found;
		}
	}

	public class Transform : Component, IEnumerable {
		readonly List<Transform> children = new();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.Euler(0, 0, 0);

		public Transform parent {
			get => parentTransform;
			// Keeps localPosition and localRotation, so the world position moves with the new
			// parent; Unity's parent setter keeps the world position instead.
			set { parentTransform?.children.Remove(this); (parentTransform = value)?.children.Add(this); }
		}
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public Vector3 position {
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : parent.rotation.inverse * (value - parent.position);
		}
		public Quaternion rotation {
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : parent.rotation.inverse * value;
		}
		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 forward => rotation * Vector3.forward;
		public void Translate(Vector3 translation) => position += rotation * translation;
		public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);
		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
		public void LookAt(Transform target) => LookAt(target.position);
	}

	public class Collider : Component {
		public float radius;
		public bool isTrigger;
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public RigidbodyConstraints constraints;
	}

	public class MonoBehaviour : Component {
		internal bool enabledOnce, started;
		public static void print(object message) => Console.WriteLine(message);

		internal void Call(string methodName, object value = null) {
			if (methodName == "OnEnable") enabledOnce = true;
			var m = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
		}
		public void StartCoroutine(IEnumerator routine) => Engine.Step(routine);
		public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));
		IEnumerator Later(string methodName, float time) {
			yield return new WaitForSeconds(time);
			Call(methodName);
		}
	}

	// The host's part of the engine: the example and the tests build a scene, then play its frames.
	public static class Engine {
		static readonly List<(float due, IEnumerator routine)> pending = new();
		static HashSet<(Collider, Collider)> touching = new();

		public static void NewScene() {
			GameObject.all.Clear();
			pending.Clear();
			touching.Clear();
			Time.time = 0;
			Application.loadedLevelName = null;
		}

		internal static void Step(IEnumerator routine) {
			if (routine.MoveNext())
				pending.Add((Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), routine));
		}

		static IEnumerable<T> Active<T>() where T : Component {
			foreach (var g in GameObject.all.ToArray())
				if (g.active)
					foreach (var c in g.components.ToArray())
						if (c is T t) yield return t;
		}

		static void Touch((Collider a, Collider b) pair, string message) {
			pair.a.gameObject.SendMessage(message, pair.b);
			pair.b.gameObject.SendMessage(message, pair.a);
		}

		public static void Frame(float dt) {
			Time.deltaTime = dt;
			Time.time += dt;
			foreach (var b in Active<MonoBehaviour>())
				if (!b.started) {
					b.started = true;
					if (!b.enabledOnce) b.Call("OnEnable");
					b.Call("Start");
				}
			foreach (var r in Active<Rigidbody>())
				r.transform.position += r.velocity * dt;
			var colliders = new List<Collider>(Active<Collider>());
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					N.Vector3 gap = a.transform.position - b.transform.position;
					// Any two colliders within the sum of their radii touch when one is a trigger,
					// with no Rigidbody needed, unlike Unity.
					if ((a.isTrigger || b.isTrigger) && gap.Length() <= a.radius + b.radius) now.Add((a, b));
				}
			foreach (var pair in now) Touch(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var pair in touching) if (!now.Contains(pair)) Touch(pair, "OnTriggerExit");
			touching = now;
			foreach (var b in Active<MonoBehaviour>()) b.Call("Update");
			var due = pending.FindAll(p => p.due <= Time.time);
			pending.RemoveAll(p => p.due <= Time.time);
			foreach (var p in due) Step(p.routine);
			foreach (var b in Active<MonoBehaviour>()) b.Call("LateUpdate");
		}
	}
}
