// The example host: it does the engine's and the scene's part. It loads "mainMenu", then reads commands from
// standard input (README lists them), runs frames of 1/30 s on a 1280x720 screen and prints what shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// The finger that "hold" keeps down between commands; while it is set, Step puts it first in
	/// every frame's touches, and "lift" ends it.
	/// </summary>
	static Touch? held;
	static bool registered;

	public static void Main()
	{
		Start();
		for (string line; (line = Console.ReadLine()) != null;) Run(line);
	}

	public static void Start()
	{
		if (!registered) Scenes.Register();
		registered = true;
		held = null;
		Run("load mainMenu");
	}

	public static void Run(string line)
	{
		string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#")) return;
		// Engine.Log prints a line only once until this set is cleared, so clearing it here lets
		// each command print its log lines afresh.
		Engine.logged.Clear();
		string rest = string.Join(" ", a.Skip(1));
		float F(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
		try
		{
			switch (a[0])
			{
				case "load":
					// The scene is built at the frame's end, and its first frame follows.
					Application.LoadLevel(rest);
					Step();
					Step();
					break;
				case "tap":
					Step(Finger(TouchPhase.Began, F(1), F(2)));
					Step(Finger(TouchPhase.Ended, F(1), F(2)));
					break;
				case "drag":
					Step(Finger(TouchPhase.Began, F(1), F(2)));
					// Each frame moves a tenth of the whole drag. For example, drag 100 100 200
					// 300 gives d = (10, 20), so the ten Moved frames run from 110,120 to 200,300.
					// With Began and Ended that makes twelve frames in all.
					Vector2 d = new Vector2(F(3) - F(1), F(4) - F(2)) * 0.1f;
					for (int k = 1; k <= 10; k++) Step(Finger(TouchPhase.Moved, F(1) + d.x * k, F(2) + d.y * k, d));
					Step(Finger(TouchPhase.Ended, F(3), F(4)));
					break;
				case "hold":
					// The first hold starts at its own point with zero delta. A later hold moves
					// the finger from where it was: hold 100 100 and then hold 130 100 give a
					// Moved touch with delta (30, 0).
					Vector2 from = held?.position ?? new Vector2(F(1), F(2));
					held = Finger(held == null ? TouchPhase.Began : TouchPhase.Moved, F(1), F(2), new Vector2(F(1), F(2)) - from);
					Step();
					break;
				case "lift":
					held = Finger(TouchPhase.Ended, held.Value.position.x, held.Value.position.y);
					Step();
					held = null;
					break;
				case "wait":
					for (int k = (int)Math.Round(F(1) / Engine.frameTime); k > 0; k--) Step();
					break;
				case "rpm":
					// The physics engine's part: the wheels turn at N rpm and the tractor moves at their speed
					// (wheels of radius 0.5).
					foreach (var w in Engine.objects.SelectMany(o => o.components).OfType<WheelCollider>()) w.rpm = F(1);
					var body = (Rigidbody)Find("Tractor").GetComponent(typeof(Rigidbody));
					// Speed is rpm times the wheel's circumference over 60. For example, rpm 60
					// gives 60 * 2π * 0.5 / 60 ≈ 3.14 units a second along the tractor's heading.
					body.velocity = Find("Tractor").transform.rotation * Vector3.forward * (F(1) * 2 * (float)Math.PI * 0.5f / 60);
					break;
				case "move":
					var t = Find(a[1]).transform;
					t.position = new Vector3(F(2), F(3), F(4));
					if (a.Length > 5) t.eulerAngles = new Vector3(0, F(5), 0);
					Step();
					break;
				case "set":
					// Takes the first component with a public field of that name, and
					// Convert.ChangeType parses the text into the field's type. No frame is run,
					// so the value first acts on the next one.
					var c = Find(a[1]).components.First(x => x.GetType().GetField(a[2]) != null);
					var field = c.GetType().GetField(a[2]);
					field.SetValue(c, Convert.ChangeType(a[3], field.FieldType, CultureInfo.InvariantCulture));
					break;
				case "show":
					Engine.drawn.ForEach(Console.WriteLine);
					foreach (var x in Live<GUIText>()) Console.WriteLine($"text {x.name}: {x.text}");
					foreach (var x in Live<Camera>().Where(x => x.enabled)) Console.WriteLine("camera " + x.name);
					break;
				case "print":
					var g = Find(rest);
					Console.WriteLine($"{g.name}{(g.active ? "" : " (inactive)")} at {g.transform.position} rotation {g.transform.eulerAngles}");
					// The Transform is left out. Each component shows only the fields its own
					// class declares, not inherited ones such as enabled.
					foreach (var x in g.components.Where(x => !(x is Transform)))
						Console.WriteLine($"  {x.GetType().Name}: " + string.Join(", ", x.GetType().GetFields().Where(f => f.DeclaringType == x.GetType()).Select(f => f.Name + " " + Format(f.GetValue(x)))));
					break;
				default:
					throw new FormatException();
			}
		}
		catch (Exception)
		{
			Console.WriteLine("no such command or object: " + line);
		}
	}

	static Touch Finger(TouchPhase phase, float x, float y, Vector2 delta = default) =>
		new Touch { phase = phase, position = new Vector2(x, y), deltaPosition = delta, deltaTime = Engine.frameTime };

	// One frame; a held finger stays down, still, after the frame that moved it, and other fingers get id 1.
	static void Step(params Touch[] touches)
	{
		// Touch is a struct, so setting fingerId in the lambda changes only the copy that goes
		// into the array. The held finger keeps its own id and comes first.
		Input.touches = held is Touch h ? touches.Select(x => { x.fingerId = 1; return x; }).Prepend(h).ToArray() : touches;
		Engine.Frame();
		// After the frame, a Began or Moved hold becomes Stationary with zero delta, so later
		// frames don't repeat its movement. An Ended hold is left for lift to clear.
		if (held is Touch still && still.phase != TouchPhase.Ended)
			held = Finger(TouchPhase.Stationary, still.position.x, still.position.y);
	}

	static GameObject Find(string name) => Engine.objects.First(o => o.name == name);

	static IEnumerable<T> Live<T>() where T : Component =>
		Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>();

	/// <summary>
	/// Components are tried before other Objects because Component hides name with its object's
	/// name, while the base field stays unset for them. Types with their own ToString print through
	/// it, collections print in brackets, and anything else prints as its public fields in braces,
	/// recursively.
	/// </summary>
	static string Format(object value)
	{
		if (value == null) return "null";
		if (value is Component c) return c.name;
		if (value is UnityEngine.Object o) return o.name;
		if (value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || value.GetType().GetMethod("ToString").DeclaringType == value.GetType())
			return value.ToString();
		if (value is System.Collections.IEnumerable list) return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
		return "{" + string.Join(", ", value.GetType().GetFields().Select(f => f.Name + " " + Format(f.GetValue(value)))) + "}";
	}
}
