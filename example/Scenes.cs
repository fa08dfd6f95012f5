// The scenes, built in code with every field wired as the inspector would: blank placeholder textures of 200x100,
// and settings a level designer would choose.
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Engine.AddScene("mainMenu", MainMenu);
		// There are sixteen levels, Level 0 to Level 15. n is copied into level because a for loop
		// has one variable; every lambda would otherwise share it and read 16.
		for (int n = 0; n < 16; n++)
		{
			int level = n;
			Engine.AddScene("Level " + n, () => Level(level));
		}
	}

	static void MainMenu()
	{
		// The buttons' object starts inactive, so "show" leaves its text out until something
		// activates it.
		var levels = new GameObject("LevelButtons") { active = false };
		Add<GUIText>(levels).text = "Level buttons: load Level 0 to Level 15";
		var menu = Add<MainMenuTouch>(new GameObject("MainMenu"));
		menu.levelButtons = levels.transform;
		Placeholders(menu);
	}

	static void Level(int n)
	{
		// Each level leads to the next and the last one back to the menu: Level 3 leads to Level
		// 4, and Level 15 to mainMenu.
		string next = n < 15 ? "Level " + (n + 1) : "mainMenu";
		// The ground spans y -0.9 to 0.1, so the tractor's box, which starts at y 0, overlaps it
		// from the first frame.
		Box(Place("Ground", 0, -0.4f, 0), 200, 1, 200).gameObject.tag = "noHit";
		Box(Place("Wall", 0, 1, -15), 10, 2, 1);
		Add<AudioSource>(Place("midPoint", 0, 0, 0));

		var hud = Place("GUI", 0, 0, 0);
		var gui = Add<ingameGUI>(hud);
		Placeholders(gui);
		gui.secOver = Add<timer>(hud);
		gui.secOver.ingame = gui;

		var bale = Place("Bale", 5, 1, 5);
		bale.tag = "Bale";
		Add<Rigidbody>(bale);
		Box(bale, 1, 1, 1);

		var tractor = Place("Tractor", 0, 0, 0);
		Add<Rigidbody>(tractor);
		// The centre is raised by 1, so the tractor's box spans y 0 to 2, x -1 to 1 and z -2 to 2
		// around its origin.
		Box(tractor, 2, 2, 4).center = new Vector3(0, 1, 0);
		var bus = Add<Bus_Script>(tractor);
		bus.GearRatio = new[] { 4f, 2.5f, 1.6f, 1f };
		bus.ingame = gui;
		bus.FrontLeftWheel = Add<WheelCollider>(Place("FrontLeftWheel", -1, 0.5f, 1.5f, tractor));
		bus.FrontRightWheel = Add<WheelCollider>(Place("FrontRightWheel", 1, 0.5f, 1.5f, tractor));
		bus.BackLeftWheel = Add<WheelCollider>(Place("BackLeftWheel", -1, 0.5f, -1.5f, tractor));
		bus.BackRightWheel = Add<WheelCollider>(Place("BackRightWheel", 1, 0.5f, -1.5f, tractor));
		Add<hitSomething>(tractor).ingame = gui;
		var loader = Place("Loader", 0, 1, 3.5f, tractor);
		// A trigger from z 3 to 4, just ahead of the tractor's own box, which ends at z 2.
		Box(loader, 2, 2, 1, true);
		Add<Bale>(loader).bale = bale.transform;

		// The 3D steering wheel, seen only by its own orthographic camera: 100 pixels a unit, centred at 640,160.
		var wheelCamera = Add<Camera>(Place("WheelCamera", 0, 100, -10));
		// A size of 3.6 gives 7.2 units over 720 pixels, which is 100 pixels a unit. The wheel
		// sits 2 units below the camera, so it appears 200 pixels under the centre row 360, and
		// its 2.4-unit box covers 240 pixels.
		wheelCamera.orthographicSize = 3.6f;
		var wheel = Place("SteeringWheel", 0, 98, 0);
		Box(wheel, 2.4f, 2.4f, 0.02f);
		bus.steeringInput = Add<TouchSteering>(wheel);
		bus.steeringInput.camToUse = wheelCamera;
		Placeholders(Add<steeringwheel>(Place("GUISteeringWheel", 0, 0, 0)));

		var orbit = Add<TouchRotateAroundTransform>(Place("MainCamera", 0, 4, -8));
		orbit.pivotObject = tractor.transform;
		orbit.steeringWheel = bus.steeringInput;
		// The pedals run right to left, each 120 wide with 10 pixels between them: x 1150 to 1270,
		// 1020 to 1140 and 890 to 1010. Only the gas pedal gets a touch script.
		orbit.gasPedal = Pedal("GasPedal", 1150);
		orbit.brakePedal = Pedal("BrakePedal", 1020);
		orbit.transmissionControl = Pedal("Transmission", 890);
		Add<TouchGasPedal>(orbit.gasPedal.gameObject).bus = bus;
		gui.mainCamera = Add<Camera>(orbit.gameObject);
		gui.forkCamera = Add<Camera>(Place("ForkCamera", 0, 1.5f, 2, tractor));
		gui.headCamera = Add<Camera>(Place("HeadCamera", 0, 2.5f, 0, tractor));

		var parking = Add<parkingPlace>(Box(Place("ParkingPlace", 20, 1, 20), 4, 4, 6, true).gameObject);
		parking.bus = tractor;
		parking.nextLevelName = next;
		parking.ingame = gui;
		parking.minY = 80;
		parking.maxY = 100;
		parking.minY2 = 260;
		parking.maxY2 = 280;

		var space = Box(Place("PalletSpace", -20, 0.5f, 20), 4, 2, 4, true).gameObject;
		gui.parkingLot = Add<checkTriggerCount>(space);
		gui.parkingLot.nextLevelName = next;
		gui.parkingLot.ingame = gui;
		Add<Parkingspace>(space).triggerCheck = gui.parkingLot;
		var pallets = Place("Pallets", 0, 0, 0);
		for (int p = 1; p <= 2; p++)
		{
			var pallet = Place("Pallet" + p, -10, 0.5f, 5 * p, pallets);
			Add<Rigidbody>(pallet);
			var corners = Place("Corners", -10, 0.5f, 5 * p, pallet);
			for (int c = 0; c < 8; c++)
			{
				// The bits of c pick each corner of a unit cube around the pallet's centre (-10,
				// 0.5, 5p): bit 1 sets x ±0.5, bit 2 sets y to 0.1 or 0.9, and bit 4 sets z ±0.5.
				// For example, c = 6 puts Pallet1's corner at (-10.5, 0.9, 5.5).
				var corner = Place("Corner", -10 + (c & 1) - 0.5f, 0.1f + (c & 2) * 0.4f, 5 * p + (c & 4) / 4 - 0.5f, corners);
				corner.tag = "ParkingTrigger";
				Box(corner, 0.2f, 0.2f, 0.2f, true);
			}
		}

		var hint = Place("HintText", 0, 0, 0, Place("Hint", 0, 0, 0));
		Add<GUIText>(hint).text = "Park the tractor or deliver the pallets";
		Add<destroyGuiText>(hint).destroySeconds = 5;

		var sign = Place("Sign", 10, 0, 10);
		Add<Animation>(sign).clips.Add(new AnimationState { name = "UpDownAnimation" });
		Add<setAnimationSpeed>(sign);
	}

	static T Add<T>(GameObject g) where T : Component => (T)g.AddComponent(typeof(T));

	/// <summary>
	/// The parent is set before the position, so the coordinates given are world ones, wherever the
	/// parent stands.
	/// </summary>
	static GameObject Place(string name, float x, float y, float z, GameObject parent = null)
	{
		var g = new GameObject(name);
		g.transform.parent = parent?.transform;
		g.transform.position = new Vector3(x, y, z);
		return g;
	}

	static Collider Box(GameObject g, float x, float y, float z, bool trigger = false)
	{
		var box = Add<Collider>(g);
		box.size = new Vector3(x, y, z);
		box.isTrigger = trigger;
		return box;
	}

	// A pedal's GUITexture, 120x200 pixels at the bottom of the screen.
	static GUITexture Pedal(string name, float x)
	{
		var pedal = Add<GUITexture>(Place(name, 0, 0, 0));
		pedal.pixelInset = new Rect(x, 20, 120, 200);
		return pedal;
	}

	// Fills a script's texture and style fields as the inspector would.
	static void Placeholders(MonoBehaviour script)
	{
		// Only public fields are filled. Each texture is named after its field, so GUI lines print
		// "texture" or "button" followed by that field's name.
		foreach (var field in script.GetType().GetFields())
		{
			if (field.FieldType == typeof(Texture2D))
				field.SetValue(script, new Texture2D(200, 100) { name = field.Name });
			else if (field.FieldType == typeof(GUIStyle))
				field.SetValue(script, new GUIStyle());
		}
	}
}
