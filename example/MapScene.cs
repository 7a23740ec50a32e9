using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The map scene as its scene file would hold it, built in code: the main camera with the HUD and
/// the VehicleManager, the car prefab, the ground, the MissionManager with one checkpoint mission,
/// and its start zone. Prefabs lie under the inactive Prefabs root. Build loads the scene (Awake and
/// OnEnable of every script); the first Engine.Frame () starts it, and VehicleManager spawns the
/// current car (VehicleManager.driving).
/// </summary>
public static class MapScene
{
	public static GameObject Prefabs;
	public static Camera Camera;
	public static IngameUI IngameUI;
	public static VehicleManager VehicleManager;
	public static Driving CarPrefab;
	public static Collider Ground;
	public static Transform Canvas;
	public static Text CoinsText;
	public static MissionManager MissionManager;
	public static Button StartButton;
	public static Mission CheckpointMission;
	public static ActionScript_Checkpoints CheckpointsScript;
	public static StartMissionManager StartZones;
	public static StartMission StartZone;

	/// <summary>
	/// The parts of a car that its driving script (Driving, or DrivingAI) is given.
	/// </summary>
	public class CarParts
	{
		public GameObject Root;
		public WheelCollider[] Wheels;
		public Transform[] WheelModels;
		public Transform CenterOfMass;
		public GameObject[] BrakeLights, NitroParticles;
		public ParticleSystem[] SkidSmoke;
		public AudioMixer Mixer;
	}

	static List<GameObject> roots;

	public static void Build ()
	{
		roots = new List<GameObject> ();
		Prefabs = Root ("Prefabs");

		GameObject cam = Root ("Main Camera");
		cam.tag = "MainCamera";
		Camera = cam.AddComponent<Camera> ();
		cam.AddComponent<AudioSource> ();
		cam.AddComponent<Calibration> ();
		cam.AddComponent<SmoothCarFollow> ();
		cam.AddComponent<CameraMovement> ().layerMask = 1;
		IngameUI = cam.AddComponent<IngameUI> ();
		VehicleManager = cam.AddComponent<VehicleManager> ();
		// The blur image effect: art the stand-in leaves out, so a plain Behaviour keeps its flag.
		IngameUI.Blur = cam.AddComponent<Behaviour> ();
		IngameUI.Blur.enabled = false;

		Canvas = Root ("Canvas", true).transform;
		IngameUI.GameUI = UI ("GameUI", Canvas);
		CoinsText = Label ("Coins", IngameUI.GameUI.transform);
		CoinsText.gameObject.AddComponent<Coins> ();
		IngameUI.OneTimeStuntText = Label ("OneTimeStunt", IngameUI.GameUI.transform);
		IngameUI.OneTimeStuntAnimation = IngameUI.OneTimeStuntText.gameObject.AddComponent<Animation> ();
		IngameUI.DragToRotationPlane = UI ("DragToRotationPlane", Canvas).AddComponent<DragToRotation> ();
		IngameUI.HideDuringMission = new GameObject[0];

		VehicleManager.VehicleSpawn = Root ("VehicleSpawn").transform;
		VehicleManager.VehicleSpawn.position = new Vector3 (0, 0.5f, 0);
		CarPrefab = BuildCar ("Car", Prefabs.transform);
		VehicleManager.Vehicles[GlobalVariables.CurrentCar] = CarPrefab.gameObject;

		// The road, on layer 8, the layer Driving's wheel rays look for.
		GameObject ground = Root ("Ground");
		ground.layer = 8;
		ground.transform.position = new Vector3 (0, -0.5f, 0);
		ground.transform.localScale = new Vector3 (2000, 1, 2000);
		Ground = ground.AddComponent<Collider> ();

		BuildMissions ();
		foreach (GameObject root in roots)
			if (root != Prefabs) root.SetActive (true);
	}

	static void BuildMissions ()
	{
		GameObject checkpoints = Child ("Checkpoints", Prefabs.transform);
		for (int i = 0; i < 3; i++) {
			GameObject checkpoint = Child ("Checkpoint", checkpoints.transform, new Vector3 (0, 1, 80 + 70 * i), new Vector3 (12, 4, 4));
			checkpoint.AddComponent<Collider> ();
			checkpoint.AddComponent<Checkpoint> ().AddTime = 5;
			checkpoint.SetActive (i == 0);
		}
		CheckpointsScript = Child ("ActionScript_Checkpoints", Prefabs.transform).AddComponent<ActionScript_Checkpoints> ();
		CheckpointsScript.PrefabCheckpoints = checkpoints;
		CheckpointsScript.UICheckpointNumberIndex = 1;
		CheckpointsScript.UICheckpointAddTimeIndex = 2;
		CheckpointsScript.Rewards = new[] { 1500, 1000, 500, 250 };
		CheckpointsScript.RewardTimes = new[] { 15f, 10f, 5f, 0f };

		Mission mission = CheckpointMission = new Mission ();
		mission.MissionName = "Checkpoint Rush";
		mission.MissionNameDE = "Checkpoint-Jagd";
		mission.MissionDiscription = "Reach every checkpoint before the time runs out.";
		mission.MissionDiscriptionDE = "Erreiche jeden Checkpoint, bevor die Zeit abläuft.";
		mission.ActionScript = CheckpointsScript.gameObject;
		mission.Difficulty = 1;
		mission.countdown = true;
		mission.CountdownTime = 3;
		mission.startPosition = true;
		mission.StartPositionVec = new Vector3 (0, 0.5f, 30);
		mission.StartPositionQuat = Quaternion.identity;
		mission.StartTime = 10;
		mission.TimeCountDown = true;
		mission.failTime = true;
		mission.FailTime = 0;
		mission.finishCoinReward = true;
		mission.FinishCoinReward = 250;
		mission.customCoinReward = true;
		mission.CustomCoinReward = "up to 1,500 Coins";
		mission.UIFinishPanel = Panel ("FinishPanel", "Title", "Time", "Coins", "OkButton");
		mission.UIFailPanel = Panel ("FailPanel", "Title", "Time", "Coins", "OkButton", "RestartButton");
		mission.UIsMission = Panel ("CheckpointUI", "Time", "Checkpoint", "AddTime");
		mission.UIsMission.transform.GetChild (2).gameObject.AddComponent<Animation> ();

		GameObject manager = Root ("MissionManager");
		manager.tag = "MissionManager";
		MissionManager = manager.AddComponent<MissionManager> ();
		MissionManager.ingameUI = IngameUI;
		MissionManager.CanvasTransform = Canvas;
		MissionManager.missions = new[] { mission };
		MissionManager.countdownText = Label ("Countdown", Canvas);
		MissionManager.countdownTextAnim = MissionManager.countdownText.gameObject.AddComponent<Animation> ();
		MissionManager.countdownText.gameObject.SetActive (false);
		GameObject panel = UI ("StartPanel", Canvas);
		MissionManager.UIStartPanel = panel;
		MissionManager.UIStartMissionName = Label ("Name", panel.transform);
		MissionManager.UIStartMissionDiscription = Label ("Description", panel.transform);
		MissionManager.UIStartMissionReward = Label ("Reward", panel.transform);
		MissionManager.UIStartDifficultyStars = Enumerable.Range (0, 3).Select (i => UI ("Star", panel.transform).AddComponent<Image> ()).ToArray ();
		StartButton = UI ("StartButton", panel.transform).AddComponent<Button> ();
		panel.SetActive (false);

		// The start zones; the respawn manager hides them during a mission.
		GameObject zones = Root ("StartMissions");
		StartZones = zones.AddComponent<StartMissionManager> ();
		MissionManager.StartMissionRespawnManager = zones.AddComponent<ObjectRespawnManager> ();
		StartButton.onClick.AddListener (StartZones.StartMission);
		GameObject zone = Child ("StartMission", zones.transform, new Vector3 (0, 1, 15), new Vector3 (6, 2, 6));
		zone.AddComponent<Collider> ();
		StartZone = zone.AddComponent<StartMission> ();
		StartZone.missionManager = MissionManager;
		StartZone.textMesh = Child ("Label", zone.transform).AddComponent<TextMesh> ();
		StartZone.MissionIndex = 0;
	}

	/// <summary>
	/// A car prefab with Driving, its fields set as the inspector would, tagged Vehicle, and a
	/// SkidMark on each wheel.
	/// </summary>
	public static Driving BuildCar (string name, Transform parent)
	{
		CarParts parts = BuildCarBody (name, "Vehicle", parent);
		Driving driving = parts.Root.AddComponent<Driving> ();
		driving.leftWheel = parts.Wheels[0];
		driving.rightWheel = parts.Wheels[1];
		driving.BleftWheel = parts.Wheels[2];
		driving.BrightWheel = parts.Wheels[3];
		driving.leftWheelMD = parts.WheelModels[0];
		driving.rightWheelMD = parts.WheelModels[1];
		driving.BleftWheelMD = parts.WheelModels[2];
		driving.BrightWheelMD = parts.WheelModels[3];
		driving.centerOfMass = parts.CenterOfMass;
		driving.BrakeLights = parts.BrakeLights;
		driving.NitroParticles = parts.NitroParticles;
		driving.SkidSmoke = parts.SkidSmoke;
		driving.audioMixer = parts.Mixer;
		driving.maxTorque = 1500;
		driving.maxBrakeTorque = 3000;
		driving.EngineBrake = 500;
		driving.MaxSpeed = 140;
		driving.MaxBackSpeed = -40;
		driving.GearBox = new float[] { 40, 70, 100, 130, 250 };
		// Skid marks under each wheel, from the pool named after the wheel (all four are "Wheel").
		Material skid = new Material (Shader.Find ("Particles/Alpha Blended"));
		for (int i = 0; i < 4; i++) {
			SkidMark mark = parts.Wheels[i].gameObject.AddComponent<SkidMark> ();
			mark.Wheel = i;
			mark.skidMaterial = skid;
		}
		return driving;
	}

	/// <summary>
	/// A car without its driving script: body collider (tagged tag), rigidbody, engine and nitro
	/// sounds, the Cube2/Cube22 vehicle colliders, four WheelColliders under WheelColliders (front
	/// left, front right, back left, back right), centre of mass, brake light, two nitro flames, two
	/// skid smokes, a mixer, and last the model: Chassis and the four wheel models.
	/// </summary>
	public static CarParts BuildCarBody (string name, string tag, Transform parent)
	{
		CarParts parts = new CarParts { Root = Child (name, parent), Mixer = new AudioMixer () };
		Transform car = parts.Root.transform;
		parts.Root.tag = tag;
		parts.Root.AddComponent<Rigidbody> ();
		parts.Root.AddComponent<Collider> ();
		parts.Root.AddComponent<AudioSource> ();
		parts.Root.AddComponent<AudioSource> ();
		foreach (string cube in new[] { "Cube2", "Cube22" }) {
			GameObject box = Child (cube, car, new Vector3 (0, 0.9f, cube == "Cube2" ? 1 : -1), new Vector3 (1.8f, 0.6f, 2));
			box.tag = "VehicleCollider";
			box.AddComponent<Collider> ();
		}
		Vector3[] corners = { new Vector3 (-0.8f, 0, 1.3f), new Vector3 (0.8f, 0, 1.3f), new Vector3 (-0.8f, 0, -1.3f), new Vector3 (0.8f, 0, -1.3f) };
		Transform wheels = Child ("WheelColliders", car).transform;
		parts.Wheels = corners.Select (c => Child ("Wheel", wheels, c).AddComponent<WheelCollider> ()).ToArray ();
		parts.CenterOfMass = Child ("CenterOfMass", car, new Vector3 (0, 0.3f, 0)).transform;
		parts.BrakeLights = new[] { Child ("BrakeLights", car, new Vector3 (0, 0.8f, -2.1f)) };
		parts.NitroParticles = new[] { Child ("Nitro", car, new Vector3 (-0.4f, 0.4f, -2.2f)), Child ("Nitro", car, new Vector3 (0.4f, 0.4f, -2.2f)) };
		parts.SkidSmoke = new[] { Child ("SkidSmoke", car, corners[2]).AddComponent<ParticleSystem> (), Child ("SkidSmoke", car, corners[3]).AddComponent<ParticleSystem> () };
		foreach (GameObject off in parts.BrakeLights.Concat (parts.NitroParticles)) off.SetActive (false);
		foreach (ParticleSystem smoke in parts.SkidSmoke) smoke.enableEmission = false;
		Transform model = Child ("Model", car).transform;
		Child ("Chassis", model, new Vector3 (0, 0.8f, 0)).AddComponent<MeshRenderer> ().sharedMaterial = new Material (Shader.Find ("Standard"));
		Material tires = new Material (Shader.Find ("Standard"));
		parts.WheelModels = corners.Select (c => {
			MeshRenderer wheel = Child ("WheelModel", model, c).AddComponent<MeshRenderer> ();
			wheel.sharedMaterial = tires;
			return wheel.transform;
		}).ToArray ();
		return parts;
	}

	// A prefab UI root with one child per name: a Button where the name ends in Button, else a Text.
	public static GameObject Panel (string name, params string[] children)
	{
		GameObject panel = UI (name, Prefabs.transform);
		foreach (string child in children) {
			GameObject part = UI (child, panel.transform);
			if (child.EndsWith ("Button")) part.AddComponent<Button> ();
			else part.AddComponent<Text> ();
		}
		return panel;
	}

	// A scene root, inactive until the scene has been built; Prefabs stays inactive.
	static GameObject Root (string name, bool ui = false)
	{
		GameObject root = ui ? new GameObject (name, typeof (RectTransform)) : new GameObject (name);
		root.SetActive (false);
		roots.Add (root);
		return root;
	}

	public static GameObject Child (string name, Transform parent, Vector3 position = default (Vector3), Vector3? scale = null)
	{
		GameObject child = new GameObject (name);
		child.transform.SetParent (parent);
		child.transform.localPosition = position;
		child.transform.localScale = scale ?? Vector3.one;
		return child;
	}

	static GameObject UI (string name, Transform parent)
	{
		GameObject child = new GameObject (name, typeof (RectTransform));
		child.transform.SetParent (parent);
		return child;
	}

	static Text Label (string name, Transform parent)
	{
		return UI (name, parent).AddComponent<Text> ();
	}
}
