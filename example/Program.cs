// Does the engine's part: builds the menu or the level scene, plays its frames at 60 fps and passes on
// the player's input, printing what each job changed.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

// Writes 1 for each object whose own active flag is set and 0 otherwise, in the order given, so a
// parent's state does not count; three transforms with only the middle one active give "010".
string Shown(params Transform[] objects) => string.Concat(objects.Select(t => t.gameObject.activeSelf ? 1 : 0));

if (args.FirstOrDefault() == "menu") {
	// Each KEY=VALUE argument becomes an integer pref before the scene is built, so the menu's
	// Start already sees it; int.Parse throws on a value that is not a whole number, and any part
	// after a second '=' is dropped.
	foreach (var pair in args.Where(a => a.Contains('=')).Select(a => a.Split('=')))
		PlayerPrefs.SetInt(pair[0], int.Parse(pair[1]));
	var menu = Scenes.Menu();
	void Report(string step) => Console.WriteLine($"{step}: Earning {menu.Earning.text}; locks {Shown(menu.mods.Cast<Transform>().Select(t => t.GetChild(0)).ToArray())}; " +
		$"unlockDailog {Shown(menu.unlockDailog)}; lowCash {Shown(menu.lowCash)}; loading {Shown(menu.loading)} " +
		$"fill {menu.loading.GetComponent<Image>().fillAmount:F2}; mod {PlayerPrefs.GetInt("mod")}; loaded {Application.loadedLevelName ?? "-"}");
	// One frame runs OnEnable and Start on every behaviour, so the start report shows the menu as
	// it opens.
	Engine.Frame(Scenes.Dt);
	Report("start");
	foreach (var button in args.Skip(1).Where(a => !a.Contains('='))) {
		if (button == "Escape") {
			// Escape is held for exactly one frame and then released, so it is seen once and not
			// on the frames that Play runs next.
			Input.held.Add(KeyCode.Escape);
			Engine.Frame(Scenes.Dt);
			Input.held.Clear();
		} else {
			// Calls the method of that name on each behaviour of the menu object; a name that no
			// behaviour has does nothing.
			menu.gameObject.SendMessage(button);
		}
		// 2.5 seconds covers the two-second wait before a level load that the tests check, so the
		// report after a button shows the load.
		Scenes.Play(2.5f);
		Report(button);
	}
} else if (args.FirstOrDefault() == "level") {
	Scenes.Level();
	var truck = GameObject.FindGameObjectWithTag("truck1").transform;
	var goal = GameObject.Find("goal").GetComponent<GoalTrigger>();
	var pointer = GameObject.Find("MapPointerPlayer").transform;
	var car = GameObject.Find("car").GetComponent<Traffic>();
	// The second argument is the number of one-second steps, 20 when it is absent.
	for (int second = 1; second <= (args.Length > 1 ? int.Parse(args[1]) : 20); second++) {
		Scenes.Play(1);
		Console.WriteLine($"t={Time.time:F0}: truck {truck.position}; Stones {Shown(goal.Stones)} pointer {Shown(pointer.GetChild(1))} " +
			$"parking {Shown(goal.parking.transform)} truck parts 0,13 {Shown(truck.GetChild(0), truck.GetChild(13))}; gameover \"{PlayerPrefs.GetString("gameover")}\"; " +
			$"car {car.transform.position} waypoint {car.i} shown {Shown(car.waypoints.Cast<Transform>().ToArray())}; " +
			$"camera {GameObject.Find("camera").transform.position}; looker faces {GameObject.Find("looker").transform.forward}");
	}
} else {
	Console.WriteLine("usage: menu [KEY=VALUE...] [BUTTON...] | level [SECONDS]");
}

public static class Scenes {
	public const float Dt = 1 / 60f;

	public static void Play(float seconds) {
		// The frame count is rounded so float error does not drop a frame: 2.5 s gives 150 frames,
		// 1.9 s gives 114.
		for (int frame = 0; frame < Math.Round(seconds / Dt); frame++) Engine.Frame(Dt);
	}

	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true) {
		var g = new GameObject(name);
		// The parent is set before localPosition, so x, y and z are taken in the parent's space.
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		g.SetActive(active);
		return g;
	}

	static void Collide(GameObject g, float radius, bool isTrigger = true) {
		var collider = g.AddComponent<Collider>();
		collider.radius = radius;
		collider.isTrigger = isTrigger;
	}

	// Unity fills a script's private [SerializeField] fields from the scene by reflection too.
	static void Serialize(object behaviour, string field, object value) =>
		behaviour.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(behaviour, value);

	public static ModSelection Menu() {
		Engine.NewScene();
		var menu = Make("menu").AddComponent<ModSelection>();
		menu.gameObject.AddComponent<BoostCalling>();
		menu.mods = Make("mods").transform;
		foreach (var vehicle in new[] { "bus", "truck", "pickUp", "tractor" })
			Make("lock", Make(vehicle, menu.mods).transform, active: vehicle != "bus");
		menu.loading = Make("loading", active: false).transform;
		var spinner = menu.loading.gameObject.AddComponent<CircularProgressBar>();
		spinner.circularSilder = menu.loading.gameObject.AddComponent<Image>();
		spinner.time = 2;
		menu.unlockDailog = Make("unlockDailog", active: false).transform;
		menu.lowCash = Make("lowCash", active: false).transform;
		menu.Earning = Make("Earning").AddComponent<Text>();
		return menu;
	}

	// The truck drives toward the goal; the car laps a circle of 8 waypoints west of it.
	public static void Level() {
		Engine.NewScene();
		var truck = Make("truck", null, 4, 0, 0);
		truck.tag = "truck1";
		truck.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 5);
		Collide(truck, 1, false);
		// Only parts 0 and 13 start hidden, since only they give i % 13 == 0.
		for (int i = 0; i < 14; i++) Make("part " + i, truck.transform, active: i % 13 != 0);
		// With truck radius 1 and goal radius 5 they touch once the gap is at most 6, at z 24,
		// which the truck reaches after 24 / 5 = 4.8 s.
		var goal = Make("goal", null, 4, 0, 30).AddComponent<GoalTrigger>();
		Collide(goal.gameObject, 5);
		goal.Stones = Make("Stones", goal.transform, active: false).transform;
		goal.parking = Make("parking", goal.transform);
		var pointer = Make("MapPointerPlayer").transform;
		Make("arrow", pointer);
		Make("goal mark", pointer, active: false);

		var car = Make("car", null, -50, 0, 0).AddComponent<Traffic>();
		car.transform.rotation = Quaternion.Euler(0, 90, 0);
		Collide(car.gameObject, 1, false);
		car.speed = 10;
		car.wheel_rotation_speed = 20;
		car.wheels = Enumerable.Range(0, 4).Select(i => Make("wheel " + i, car.transform).transform).ToArray();
		car.waypoints = Make("waypoints").transform;
		for (int i = 0; i < 8; i++) {
			float angle = (i + 0.5f) * MathF.PI / 4;
			// The waypoints lie on a circle of radius 30 around (-50, 0, 30), which also passes
			// through the car's start; waypoint 0 sits 22.5 degrees on from it, at about (-38.5,
			// 0, 2.3).
			var point = Make("waypoint " + i, car.waypoints, -50 + 30 * MathF.Sin(angle), 0, 30 - 30 * MathF.Cos(angle));
			point.tag = "way";
			Collide(point, 2);
		}

		var follow = Make("camera", null, 4, 5, -10).AddComponent<SmoothFollow>();
		// A field name that SmoothFollow lacks makes GetField return null and SetValue throw.
		Serialize(follow, "target", truck.transform);
		Serialize(follow, "distance", 10f);
		Serialize(follow, "height", 5f);
		Serialize(follow, "rotationDamping", 3f);
		Serialize(follow, "heightDamping", 2f);
		Make("looker", null, 20, 10, 15).AddComponent<LookAt>().target = truck.transform;
	}
}
