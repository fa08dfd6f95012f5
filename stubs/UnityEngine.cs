// Stand-in for the Unity engine (UnityEngine), written from the game's calls. It does the engine's part plainly:
// a frame loop that sends the scripts' messages, scenes built by the host, touches the host sets, GUI calls
// recorded for the host to print, and box-overlap physics for triggers, collisions and raycasts. There is no
// wheel or rigid-body simulation and no renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Unity's Object compares equal to null once destroyed. This stub defines no such operator, so
	/// a destroyed object stays non-null and only its destroyed flag shows it.
	/// </summary>
	public class Object
	{
		public string name;
		internal bool destroyed;

		// Removed at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (obj != null) Engine.dying.Add(obj);
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public bool active = true;
		public readonly Transform transform;
		public readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			transform = (Transform)AddComponent(typeof(Transform));
		}

		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Engine.Send(c, "Awake");
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public new string name => gameObject.name;
		public string tag => gameObject.tag;
		public bool active { set => gameObject.active = value; }
		public Rigidbody rigidbody => (Rigidbody)GetComponent(typeof(Rigidbody));
		public Collider collider => (Collider)GetComponent(typeof(Collider));
		public Animation animation => (Animation)GetComponent(typeof(Animation));
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		internal bool alive => !destroyed && !gameObject.destroyed;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void InvokeRepeating(string method, float time, float repeatRate) => StartCoroutine(Repeat(method, time, repeatRate));

		IEnumerator Repeat(string method, float time, float repeatRate)
		{
			yield return new WaitForSeconds(time);
			while (true)
			{
				Engine.Send(this, method);
				yield return new WaitForSeconds(repeatRate);
			}
		}

		internal void StartCoroutine(IEnumerator routine)
		{
			var r = new Engine.Routine { owner = this, steps = routine };
			if (r.Step()) Engine.routines.Add(r);
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPosition;
		Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				// The local position and rotation are kept, so the object moves with its new
				// parent. Unity's parent setter keeps the world position and rotation instead.
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public int childCount => children.Count;

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

		public Vector3 right => rotation * Vector3.right;

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 target) => rotation = Quaternion.LookRotation(target - position);
	}

	public class Rigidbody : Component
	{
		public Vector3 centerOfMass, velocity;
		public float drag;
	}

	public class CharacterJoint : Component
	{
		public Rigidbody connectedBody;
	}

	// A box: its centre and size around the object's position, axis-aligned.
	public class Collider : Component
	{
		public bool isTrigger;
		public Vector3 center, size;

		public Bounds bounds
		{
			get
			{
				Vector3 c = transform.position + center, half = size * 0.5f;
				return new Bounds { min = c - half, max = c + half };
			}
		}
	}

	public class WheelCollider : Component
	{
		/// <summary>
		/// rpm can be set here, as the host's rpm command does; in Unity it is read-only and comes
		/// from the wheel simulation.
		/// </summary>
		public float steerAngle, rpm, motorTorque;
		public WheelFrictionCurve sidewaysFriction;
	}

	public struct WheelFrictionCurve
	{
		public float stiffness;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	public static class Physics
	{
		// The nearest collider whose box the ray enters.
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (var c in Engine.Live().OfType<Collider>())
				if (c.bounds.IntersectRay(ray, out float d) && d < nearest)
				{
					nearest = d;
					hit = new RaycastHit { point = ray.origin + ray.direction * d, collider = c };
				}
			return hit.collider != null;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		// For an orthographic camera: the ray starts on the camera's plane and looks along its forward.
		public Ray ScreenPointToRay(Vector2 p)
		{
			float unit = 2 * orthographicSize / Screen.height;
			Quaternion q = transform.rotation;
			Vector3 offset = q * new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, 0);
			return new Ray(transform.position + offset, q * Vector3.forward);
		}
	}

	public class AudioSource : Component
	{
		public bool mute;
	}

	public class Animation : Component
	{
		public readonly List<AnimationState> clips = new List<AnimationState>();
		public AnimationState this[string name] => clips.Find(s => s.name == name);
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1;
	}

	public class GUIText : Component
	{
		public string text;
	}

	public class GUITexture : Component
	{
		// In screen pixels, origin bottom-left.
		public Rect pixelInset;
		/// <summary>
		/// Only pixelInset is tested here. Unity also offsets the inset by the object's position in
		/// viewport space.
		/// </summary>
		public bool HitTest(Vector2 screenPosition) => pixelInset.Contains(screenPosition);
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		// Reads Resources/<path>.* beside the program.
		public static Object Load(string path)
		{
			string dir = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
			string file = System.IO.Directory.Exists(dir) ? System.IO.Directory.GetFiles(dir, path + ".*").FirstOrDefault() : null;
			return file == null ? null : new TextAsset { name = path, text = System.IO.File.ReadAllText(file) };
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
		public int fingerId;
	}

	public static class Input
	{
		public static Touch[] touches = new Touch[0];
	}

	public static class Time
	{
		public static float deltaTime, timeScale = 1;
		public static float timeSinceLevelLoad => (float)(Engine.now - Engine.levelStart);
	}

	public static class Screen
	{
		public static int width = 1280, height = 720, sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Application
	{
		public static int loadedLevel;
		public static string loadedLevelName;

		public static void OpenURL(string url) => Engine.Log("Open URL: " + url);

		// At the end of the frame.
		public static void LoadLevel(string name)
		{
			int index = Engine.scenes.FindIndex(s => s.name == name);
			if (index < 0) Engine.Log($"Level '{name}' couldn't be loaded");
			else LoadLevel(index);
		}
		public static void LoadLevel(int index) => Engine.pendingLevel = index;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live in memory for this run only. Unity's PlayerPrefs store them between launches
		/// and also hold floats and strings.
		/// </summary>
		static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static void DeleteAll() => values.Clear();
	}

	public static class Debug
	{
		/// <summary>
		/// Through Engine.Log a repeated message prints once per host command, and a null message
		/// throws. Unity logs every call and writes Null for null.
		/// </summary>
		public static void Log(object message) => Engine.Log(message.ToString());
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is ignored, so adding the script adds nothing more. Unity's AddComponent adds
		/// the required component too.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	public struct Color
	{
		public float r, g, b, a;
		public static Color yellow => new Color { r = 1, g = 0.92f, b = 0.016f, a = 1 };
		public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
	}

	public enum FontStyle { Bold, BoldAndItalic }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public FontStyle fontStyle;
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivot)
		{
			Vector3 p = new Vector3(pivot.x, pivot.y, 0), one = new Vector3(1, 1, 1);
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.AngleAxis(angle, Vector3.forward), one) * Matrix4x4.TRS(Vector3.zero - p, Quaternion.identity, one) * GUI.matrix;
		}
	}

	// Records what each OnGUI pass draws; a button is pressed by a touch that began this frame inside it.
	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		internal static readonly List<int> taken = new List<int>();

		/// <summary>
		/// The style is ignored, so it changes neither the recorded line nor the hit area.
		/// </summary>
		public static bool Button(Rect r, Texture image, GUIStyle style) => Button(r, image);
		public static bool Button(Rect r, Texture image) => Pressed(r, "button " + image.name);
		public static bool Button(Rect r, string text) => Pressed(r, "button " + text);
		public static void Label(Rect r, string text, GUIStyle style) => Draw(r, "label " + text);
		public static void Label(Rect r, string text) => Draw(r, "label " + text);
		public static void Box(Rect r, Texture image, GUIStyle style) => Draw(r, "box " + image.name);
		public static void DrawTexture(Rect r, Texture image) => Draw(r, "texture " + image.name);

		static void Draw(Rect r, string what)
		{
			Vector2 c = matrix.MultiplyPoint(new Vector2(r.x + r.width / 2, r.y + r.height / 2));
			float turn = Mathf.Atan2(matrix.m10, matrix.m00) * Mathf.Rad2Deg;
			Engine.drawn.Add($"{what} at {c.x:0},{Screen.height - c.y:0}" + (Mathf.Abs(turn) > 0.01f ? $" turned {turn:0.#}" : ""));
		}

		static bool Pressed(Rect r, string what)
		{
			Draw(r, what);
			for (int i = 0; i < Input.touches.Length; i++)
			{
				Touch t = Input.touches[i];
				if (t.phase == TouchPhase.Began && !taken.Contains(i) && r.Contains(matrix.InversePoint(new Vector2(t.position.x, Screen.height - t.position.y))))
				{
					taken.Add(i);
					return true;
				}
			}
			return false;
		}
	}

	// The engine's side that the host program drives: scenes, frames, and what was drawn and logged.
	public static class Engine
	{
		public const float frameTime = 1f / 30;
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly List<string> drawn = new List<string>();
		public static readonly HashSet<string> logged = new HashSet<string>();
		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static readonly List<Object> dying = new List<Object>();
		internal static readonly List<Routine> routines = new List<Routine>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static double now, levelStart;
		internal static int? pendingLevel;

		public static void AddScene(string name, Action build) => scenes.Add((name, build));

		// Prints a line once until the host clears what was logged.
		public static void Log(string line)
		{
			if (logged.Add(line)) Console.WriteLine(line);
		}

		internal static List<Component> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();

		public static void Frame()
		{
			Time.deltaTime = frameTime * Time.timeScale;
			now += Time.deltaTime;
			foreach (var c in Live())
				if (c is MonoBehaviour mb && mb.enabled && !mb.started)
				{
					mb.started = true;
					Send(c, "Start");
				}
			StepPhysics();
			foreach (var c in Live()) Send(c, "Update");
			foreach (var r in routines.ToList())
				if (!r.owner.alive || !r.owner.gameObject.activeInHierarchy || (now >= r.resumeAt && !r.Step())) routines.Remove(r);
			GUI.matrix = Matrix4x4.identity;
			GUI.taken.Clear();
			drawn.Clear();
			// OnGUI is called once a frame here. Unity calls it several times a frame, once for
			// each GUI event such as layout and repaint.
			foreach (var c in Live()) Send(c, "OnGUI");
			foreach (var o in dying) Remove(o);
			dying.Clear();
			if (pendingLevel is int level) Load(level);
		}

		static void Remove(Object o)
		{
			if (o is Component c)
				c.gameObject.components.Remove(c);
			else if (o is GameObject g)
			{
				g.transform.parent = null;
				foreach (var child in g.transform.children.ToList()) Remove(child.gameObject);
				objects.Remove(g);
			}
			o.destroyed = true;
		}

		static void Load(int index)
		{
			pendingLevel = null;
			foreach (var o in objects) o.destroyed = true;
			objects.Clear();
			routines.Clear();
			touching.Clear();
			Application.loadedLevel = index;
			Application.loadedLevelName = scenes[index].name;
			levelStart = now;
			scenes[index].build();
		}

		// An overlap that starts or ends between two boxes sends the trigger or collision messages to both sides.
		static void StepPhysics()
		{
			var colliders = Live().OfType<Collider>().ToList();
			var overlaps = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (!a.bounds.Intersects(b.bounds)) continue;
					overlaps.Add((a, b));
					if (touching.Contains((a, b))) continue;
					// These messages go to any two overlapping colliders and reach only enabled
					// scripts. Unity sends them only when at least one side has a Rigidbody, sends
					// them to disabled scripts too, checks on its fixed physics step, and also
					// sends OnCollisionExit, which this stub never does.
					if (a.isTrigger || b.isTrigger)
					{
						SendAll(a.gameObject, "OnTriggerEnter", b);
						SendAll(b.gameObject, "OnTriggerEnter", a);
					}
					else
					{
						SendAll(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
						SendAll(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
					}
				}
			foreach (var (a, b) in touching)
				if (!overlaps.Contains((a, b)) && a.alive && b.alive && (a.isTrigger || b.isTrigger))
				{
					SendAll(a.gameObject, "OnTriggerExit", b);
					SendAll(b.gameObject, "OnTriggerExit", a);
				}
			touching = overlaps;
		}

		static void SendAll(GameObject g, string message, object arg)
		{
			foreach (var c in g.components.ToList()) Send(c, message, arg);
		}

		// Calls the message's method if the script has one, as Unity does, and logs what it throws.
		internal static void Send(Component c, string message, object arg = null)
		{
			// Awake is sent even on an inactive object, whereas Unity holds it back until the
			// object is first activated.
			if (!(c is MonoBehaviour mb) || !mb.alive || (message != "Awake" && (!mb.enabled || !c.gameObject.activeInHierarchy))) return;
			MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return;
			try
			{
				if (m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }) is IEnumerator routine) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Log($"{c.GetType().Name}.{message}: {e.InnerException}");
			}
		}

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public double resumeAt;

			public bool Step()
			{
				if (!steps.MoveNext()) return false;
				resumeAt = steps.Current is WaitForSeconds w ? now + w.seconds : now;
				return true;
			}
		}
	}

	// The social API with the sign-in behind it: it signs the user in unless a test sets refuseSignIn.
	public static class Social
	{
		public static bool refuseSignIn;
		public static readonly LocalUser localUser = new LocalUser();

		public static void ShowLeaderboardUI() => Engine.Log("Social: leaderboards shown");

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Engine.Log($"Social: score {score} reported to {board}");
			callback(true);
		}

		public static void ReportProgress(string achievement, double progress, Action<bool> callback)
		{
			Engine.Log($"Social: achievement {achievement} at {progress}");
			callback(true);
		}

		public class LocalUser
		{
			public void Authenticate(Action<bool> callback)
			{
				Engine.Log("Social: sign-in " + (refuseSignIn ? "refused" : "accepted"));
				callback(!refuseSignIn);
			}
		}
	}
}
