// The start: does the engine's part for the "game" scene. It builds the scene in code, the way the editor's scene
// file wires it, and plays it from typed commands, one per line on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Holds the built scene's key objects in static fields so Command and Status can reach them after
/// Build returns; Main ties the parts together by registering Build as the "game" level, loading
/// it, then passing each input line to Command.
/// </summary>
public static class Program
{
	/// <summary>
	/// Only Build fills these handles, and Status reads them on every wait, so it assumes a loaded
	/// scene.
	/// </summary>
	public static FuelGun nozzle;
	public static Rope hose;
	public static List<Vehicle> cars;
	public static GameObject workTrigger, resultPanel, gamePanel;
	public static UISprite overlay;
	public static UILabel resultLabel;
	public static ResultUI resultUI;
	public static DayNightCycle dayNight;
	public static StationLight stationLight;
	public static RebuildMeshOnWake stationMesh;
	public static HUDFuelGun hud;
	public static EntrancePoint entrance;
	public static Remover remover;
	public static SkydomeCamera skydome;

	/// <summary>
	/// Only these names are accepted by hold and release; any other name makes the command
	/// malformed.
	/// </summary>
	static readonly string[] buttons = { "Forward", "Back", "Left", "Right", "Jump" };

	/// <summary>
	/// The parent is set before the position, so x, y and z are world coordinates, and the stored
	/// local position is worked out against the parent.
	/// </summary>
	static GameObject Make(string name, float x, float y, float z, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// Adds collider T with the given box size and trigger flag; T needs a parameterless
	/// constructor because AddComponent creates it with new().
	/// </summary>
	static T Box<T>(GameObject go, float x, float y, float z, bool trigger = false) where T : Collider, new()
	{
		T box = go.AddComponent<T>();
		box.size = new Vector3(x, y, z);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// The new child sits exactly at the parent's world position.
	/// </summary>
	static T Child<T>(string name, Transform parent) where T : Component, new()
	{
		return Make(name, parent.position.x, parent.position.y, parent.position.z, parent).AddComponent<T>();
	}

	/// <summary>Builds the "game" scene: the player faces +x, with the work trigger, then the pump, then the lanes ahead.</summary>
	public static void Build()
	{
		GameObject manager = Make("GameManager", 0, 0, 0);
		manager.AddComponent<GameManager>().isRunningTimer = false;
		manager.AddComponent<StationManager>();

		GameObject ui = Make("UI Root", 0, 0, 0);
		GameUI gameUI = ui.AddComponent<GameUI>();
		gamePanel = Make("Game Panel", 0, 0, 0, ui.transform);
		gameUI.gmaeUI = gamePanel.AddComponent<UIWidget>();
		gameUI.timerLabel = Child<UILabel>("Timer", gamePanel.transform);
		gameUI.scoreLabel = Child<UILabel>("Score", gamePanel.transform);
		resultPanel = Make("Result Panel", 0, 0, 0, ui.transform);
		gameUI.result = resultPanel.AddComponent<UIWidget>();
		resultUI = resultPanel.AddComponent<ResultUI>();
		resultLabel = resultUI.scoreLabel = Child<UILabel>("Result Score", resultPanel.transform);
		// Components added to an active object are woken on the spot, so ResultUI's Awake has
		// already run by the time the panel is hidden here.
		resultPanel.SetActive(false);
		GameObject overlayObject = Make("Overlay", 0, 0, 0, ui.transform);
		// The overlay is hidden before its components go on, so the sprite and TweenAlpha stay
		// unwoken and the fade does not run until the object is activated; after that, alpha goes
		// from 0 to 1 over the tween's duration and then GameUI.OnShowResult is called.
		overlayObject.SetActive(false);
		overlay = gameUI.overlay = overlayObject.AddComponent<UISprite>();
		overlay.alpha = 0;
		TweenAlpha fadeIn = overlayObject.AddComponent<TweenAlpha>();
		fadeIn.from = 0;
		fadeIn.to = 1;
		fadeIn.onFinished = gameUI.OnShowResult;
		// This camera is disabled and untagged, so Camera.main keeps returning the player's view
		// camera, which Status reads.
		gameUI.resultCamera = Make("Result Camera", 11, 12, -14).AddComponent<Camera>();
		gameUI.resultCamera.enabled = false;
		gameUI.resultCamera.transform.LookAt(new Vector3(11, 0, 0));
		Child<UIVehicleInfo>("Vehicle Info", ui.transform).fuelLabel = Child<UILabel>("Fuel", ui.transform);
		hud = Child<HUDFuelGun>("HUD Fuel Gun", ui.transform);
		// Status indexes this array by (int)hud.fuelType, so its order follows FuelType: Gasoline
		// at 0, Diesel at 1.
		hud.particles = new ParticleSystem[] { Child<ParticleSystem>("Gasoline", hud.transform), Child<ParticleSystem>("Diesel", hud.transform) };
		GameObject hand = Make("Hand Nozzle", 0, 0, 0, hud.transform);
		hand.SetActive(false);

		GameObject playerObject = Make("Player", 0, 0, 0);
		playerObject.tag = "Player";
		Box<CharacterController>(playerObject, 0.8f, 2, 0.8f);
		playerObject.AddComponent<CharacterPhysics>();
		FPSCamera look = playerObject.AddComponent<FPSCamera>();
		GamePlayer player = playerObject.AddComponent<GamePlayer>();
		// Tagged MainCamera so Camera.main finds it; as a child of the player it sits one unit
		// above the player's origin and turns with the player.
		look.viewCamera = Make("Main Camera", 0, 1, 0, playerObject.transform).AddComponent<Camera>();
		look.viewCamera.tag = "MainCamera";
		player.hudFuelGun = hud;
		player.fuelGunModel = hand.transform;
		skydome = Make("Skydome Camera", 0, 0, 0).AddComponent<Camera>().gameObject.AddComponent<SkydomeCamera>();

		// The work trigger at x = 3 lies between the player at the origin and the nozzle at x = 6,
		// as a 1 by 4 by 6 trigger box.
		workTrigger = Make("Start Work", 3, 0, 0);
		Box<Collider>(workTrigger, 1, 4, 6, true);
		workTrigger.AddComponent<StartWorkTrigger>();

		// The inactive segment is handed to the rope as ropePrefab; its components do not wake
		// while it stays inactive.
		GameObject segment = Make("Hose Segment", 0, 0, 0);
		segment.SetActive(false);
		segment.AddComponent<Rigidbody>();
		segment.AddComponent<HingeJoint>();
		GameObject gun = Make("Nozzle", 6, 1, 0);
		gun.AddComponent<Renderer>();
		// Status reports the nozzle as hanging while all constraints are still frozen and it is
		// neither held nor on a car.
		gun.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		Box<Collider>(gun, 0.3f, 0.3f, 0.3f);
		// Rope before FuelGun: FuelGun's Awake looks it up.
		hose = gun.AddComponent<Rope>();
		hose.ropePrefab = segment;
		hose.initialLength = 6;
		hose.beginPivot = Make("Hose Begin", 6, 1, 0, gun.transform).transform;
		hose.endPivot = Make("Pump Outlet", 6.5f, 0.5f, -1).transform;
		Transform bone = hose.bone = Make("Hose Bone", 6, 1, 0).transform;
		// Builds a chain under the root bone, each new bone a child of the one before: with
		// initialLength 6 that is Hose Bone, then Hose Bone 1 down to Hose Bone 6, seven
		// transforms in all.
		for (int i = 1; i <= hose.initialLength; i++)
			bone = Make("Hose Bone " + i, 6, 1, 0, bone).transform;
		// FuelGun wakes during this AddComponent, so in its Awake the particle and sound fields
		// set below are not assigned yet.
		nozzle = gun.AddComponent<FuelGun>();
		nozzle.liquidParticle = Child<ParticleSystem>("Spray", gun.transform);
		nozzle.overflowParticle = Child<ParticleSystem>("Overflow", gun.transform);
		nozzle.overflowSound = gun.AddComponent<AudioSource>();
		nozzle.pourSound = gun.AddComponent<AudioSource>();

		entrance = Make("Entrance", 11, 0, -20).AddComponent<EntrancePoint>();
		Box<Collider>(entrance.gameObject, 12, 4, 2, true);
		entrance.lanes = new Transform[3];
		entrance.stopPoint = new Transform[6];
		// Each pass makes one lane object and one stop for lane i / 2: i = 0 and 1 give lane 0 at
		// x = 8 with stops at z = -2 and z = 2, and i = 4 and 5 give lane 2 at x = 14; each lane
		// slot is written on both passes, so it ends up holding the odd pass's object.
		for (int i = 0; i < 6; i++)
		{
			entrance.lanes[i / 2] = Make("Lane " + i / 2, 8 + 3 * (i / 2), 0, -10).transform;
			entrance.stopPoint[i] = Make("Stop " + i, 8 + 3 * (i / 2), 0, i % 2 == 0 ? -2 : 2).transform;
		}
		remover = Make("Exit", 11, 0, 30).AddComponent<Remover>();
		Box<Collider>(remover.gameObject, 12, 4, 2, true);

		cars = new List<Vehicle>();
		// Cars queue 15 units apart along z, starting at -30; their fuel goes 60, 30, 0, and only
		// the middle car is marked as not needing fuel.
		for (int i = 0; i < 3; i++)
		{
			GameObject car = Make("Car " + (i + 1), 11, 0, -30 - 15 * i);
			car.tag = "Vehicle";
			Box<Collider>(car, 2, 1.5f, 4);
			Vehicle vehicle = car.AddComponent<Vehicle>();
			vehicle.fuel = 60 - 30 * i;
			vehicle.isNeedFuel = i != 1;
			// The filler sits at x = 9.9, 1.1 units from the car's centre toward the pump side at
			// x = 6, at the car's own z.
			GameObject filler = Make("Fuel Filler", 9.9f, 1, car.transform.position.z, car.transform);
			filler.tag = "FuelFiller";
			filler.transform.rotation = Quaternion.Euler(0, 90, 0);
			Box<Collider>(filler, 0.3f, 0.3f, 0.3f);
			vehicle.fuelFiller = filler.transform;
			cars.Add(vehicle);
		}

		stationLight = Make("Station Lights", 6, 4, 0).AddComponent<StationLight>();
		stationLight.lights = new Light[] { Child<Light>("Canopy Light", stationLight.transform), Child<Light>("Sign Light", stationLight.transform) };
		foreach (Light light in stationLight.lights)
		{
			light.intensity = 2;
			light.enabled = false;
		}

		dayNight = Make("Day Night", 0, 50, 0).AddComponent<DayNightCycle>();
		dayNight.sunLight = dayNight.gameObject.AddComponent<Light>();
		dayNight.moonLight = Child<Light>("Moon", dayNight.transform);
		dayNight.moonLight.transform.rotation = Quaternion.Euler(90, 0, 0);
		dayNight.moonLight.intensity = 0.5f;
		dayNight.moonLight.enabled = false;
		dayNight.sunsetSkydome = Make("Sunset Skydome", 0, 0, 0).AddComponent<Renderer>().transform;
		dayNight.nightSkydome = Make("Night Skydome", 0, 0, 0).AddComponent<Renderer>().transform;
		// Ambient light starts at the day value that the DayNightCycle holds.
		RenderSettings.ambientLight = dayNight.dayAmbient;
		// Each Renderer has its own Material, and Color is a struct, so each skydome material gets
		// its own copy of this fully transparent white.
		dayNight.sunsetSkydome.renderer.material.color = dayNight.nightSkydome.renderer.material.color = new Color(1, 1, 1, 0);

		GameObject canopy = Make("Canopy", 6, 4, 0);
		canopy.AddComponent<pb_Object>();
		Child<pb_Object>("Pillar", canopy.transform);
		Child<pb_Object>("Sign", Child<pb_Object>("Roof", canopy.transform).transform);
		// RebuildMeshOnWake is added last, so when AddComponent wakes it the canopy's pb_Object
		// tree already exists; Status reads the verify count of the canopy's own pb_Object.
		stationMesh = canopy.AddComponent<RebuildMeshOnWake>();
	}

	public static void Main()
	{
		// Invariant culture makes the numbers that Status formats use a dot as the decimal
		// separator, whatever the machine's locale.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// LoadLevel destroys any existing objects and then runs Build to make the scene.
		Application.levels["game"] = Build;
		Application.LoadLevel("game");
		Console.WriteLine("Fuel station: type hold/release NAME, mouse DX DY, click 0|1, key E, wait SECONDS, retry.");
		string line;
		// Reads until end of input and writes each command's output as soon as it is run.
		while ((line = Console.ReadLine()) != null)
			Console.Write(Command(line));
	}

	/// <summary>Runs one typed command; returns the status block after a wait, or one line for a bad command.</summary>
	public static string Command(string line)
	{
		// Everything after a # is dropped, so a line can carry a trailing note.
		line = line.Split('#')[0].Trim();
		string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		float a = 0, b = 0;
		// A blank or note-only line does nothing and prints nothing.
		if (w.Length == 0)
			return "";
		// Held buttons and mouse axes stay set until they are changed, while a click or key press
		// lasts only for the next frame played, so input takes effect at the next wait.
		if ((w[0] == "hold" || w[0] == "release") && w.Length == 2 && Array.IndexOf(buttons, w[1]) >= 0)
			Input.SetButton(w[1], w[0] == "hold");
		else if (w[0] == "mouse" && w.Length == 3 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out a) && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b))
		{
			Input.SetAxis("Mouse X", a);
			Input.SetAxis("Mouse Y", b);
		}
		else if (w[0] == "click" && w.Length == 2 && (w[1] == "0" || w[1] == "1"))
			Input.PressMouseButton(w[1][0] - '0');
		else if (w[0] == "key" && w.Length == 2 && w[1] == "E")
			Input.PressKey(KeyCode.E);
		else if (w[0] == "wait" && w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out a) && a >= 0)
		{
			// Plays 60 frames per second of game time, rounded to the nearest frame: wait 0.5
			// gives floor(30.5) = 30 frames, wait 0.01 gives 1, and wait 0 plays none but still
			// prints the status.
			for (int i = Mathf.FloorToInt(a * 60 + 0.5f); i > 0; i--)
				Engine.Frame(1f / 60f);
			return Status();
		}
		else if (w[0] == "retry" && w.Length == 1)
		{
			// Retry only works while the result panel is showing; otherwise one error line is
			// returned and nothing changes.
			if (!resultPanel.activeSelf)
				return "retry: the result screen is not shown\n";
			resultUI.Retry();
		}
		else
			return "unknown or malformed command: " + line + "\n";
		// Accepted commands other than wait print nothing.
		return "";
	}

	static string Status()
	{
		StringBuilder s = new StringBuilder();
		GameUI ui = GameUI.instance;
		Transform player = GamePlayer.instance.transform, view = Camera.main.transform;
		// Euler x lies in [0, 360), and a positive x tilts the view down, so this maps it to a
		// signed pitch with up as positive: 350 gives 10 and 20 gives -20.
		float pitch = view.eulerAngles.x > 180 ? 360 - view.eulerAngles.x : -view.eulerAngles.x;
		// A destroyed work trigger tests false, so the line shows gone once the trigger has been
		// removed.
		s.AppendFormat("== clock {0}  score {1}  (work trigger {2})\n", ui.timerLabel.text, ui.scoreLabel.text, workTrigger ? "waiting" : "gone");
		s.AppendFormat("player {0} yaw {1:F0} pitch {2:F0}{3}\n", player.position, player.eulerAngles.y, pitch, player.GetComponent<CharacterController>().isGrounded ? " grounded" : "");
		// States are checked in order: held, then attached to a vehicle, then still frozen in
		// place, else loose.
		string where = nozzle.isUsing ? "held" : nozzle.vehicle ? "on " + nozzle.vehicle.gameObject.name : nozzle.rigidbody.constraints == RigidbodyConstraints.FreezeAll ? "hanging" : "loose";
		s.AppendFormat("nozzle {0} at {1}, {2}; HUD particle {3}; hose {4} segments\n", where, nozzle.transform.position, nozzle.isRunning ? "running" : "off", hud.particles[(int)hud.fuelType].isPlaying ? "on" : "off", hose.length);
		foreach (Vehicle car in cars)
			s.AppendLine(car ? string.Format("{0} at {1} fuel {2:F1} {3}", car.gameObject.name, car.transform.position, car.fuel, car.isWait ? "waiting" : "driving") : "car gone");
		UIVehicleInfo info = UIVehicleInfo.instance;
		s.AppendFormat("vehicle info {0}\n", info.gameObject.activeSelf ? "shown: fuel " + info.fuelLabel.text : "hidden");
		Color c = RenderSettings.ambientLight;
		s.AppendFormat("ambient ({0:F2}, {1:F2}, {2:F2}); sun facing {3} {4:F2} {5}; moon {6:F2} {7}; skydomes sunset {8:F2} night {9:F2}\n", c.r, c.g, c.b,
			dayNight.transform.forward, dayNight.sunLight.intensity, dayNight.sunLight.enabled ? "on" : "off", dayNight.moonLight.intensity, dayNight.moonLight.enabled ? "on" : "off",
			dayNight.sunsetSkydome.renderer.material.color.a, dayNight.nightSkydome.renderer.material.color.a);
		// Only the first station light is reported.
		s.AppendFormat("station lights {0:F2} {1}; meshes verified {2}\n", stationLight.lights[0].intensity, stationLight.lights[0].enabled ? "on" : "off", stationMesh.GetComponent<pb_Object>().verifyCount);
		s.AppendFormat("overlay {0}; game panel {1}; result panel {2}\n", overlay.gameObject.activeSelf ? "alpha " + overlay.alpha.ToString("F2") : "off",
			gamePanel.activeSelf ? "on" : "off", resultPanel.activeSelf ? "on: " + resultLabel.text : "off");
		return s.ToString();
	}
}
