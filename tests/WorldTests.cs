using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Jobs 24-31: pickups, respawning objects, the world reset, props, the world border, the mini
/// map and the replay.
/// </summary>
public class WorldTests : TestScene
{
	static void Near (Vector3 expected, Vector3 actual) { Assert.True (expected == actual, "expected " + expected + ", got " + actual); }

	// The map scene; objects added before the first frame are part of it.
	static void Map (int coinLevel = 0, int nitroLevel = 0)
	{
		PlayerPrefsX.SetIntArray ("Tuning0", new[] { 0, 0, 0, coinLevel, 0, 0, nitroLevel });
		MapScene.Build ();
	}

	static GameObject Thing (string name, Vector3 position, Transform parent = null)
	{
		GameObject thing = new GameObject (name);
		thing.transform.position = position;
		if (parent != null) thing.transform.SetParent (parent);
		thing.AddComponent<Collider> ();
		return thing;
	}

	static Rigidbody CarBody { get { return VehicleManager.Vehicle.GetComponent<Rigidbody> (); } }

	// The car's front vehicle collider, the one that meets what the car drives into.
	static Collider Bumper { get { return VehicleManager.Vehicle.transform.FindChild ("Cube2").GetComponent<Collider> (); } }

	static void Hit (GameObject target, Collider by, Vector3 velocity, Vector3 impact = default (Vector3))
	{
		target.SendMessage ("OnCollisionEnter", new Collision (by, velocity, impact));
	}

	[Fact]
	public void MiniMapIconsFollowTheirObjects ()
	{
		Sprite sprite = new Sprite ();
		GameObject truck = new GameObject ("Truck");
		truck.transform.position = new Vector3 (10, 2, 30);
		MiniMapIcon icon = truck.AddComponent<MiniMapIcon> ();
		icon.sprite = sprite;
		icon.Size = 2;
		icon.OrderInLayer = 3;
		icon.Static = false;
		GameObject house = new GameObject ("House");
		house.AddComponent<MiniMapIcon> ();
		Engine.Frame ();

		GameObject truckIcon = GameObject.Find ("TruckMiniMap_Icon");
		GameObject houseIcon = GameObject.Find ("HouseMiniMap_Icon");
		Near (new Vector3 (10, 580, 30), truckIcon.transform.position);
		Near (new Vector3 (10, 10, 10), truckIcon.transform.localScale);
		Assert.Equal (12, truckIcon.layer);
		Assert.Same (sprite, truckIcon.GetComponent<SpriteRenderer> ().sprite);
		Assert.Equal (3, truckIcon.GetComponent<SpriteRenderer> ().sortingOrder);
		Assert.Equal (2, truckIcon.GetComponent<Gizmo> ().Size);

		// A moving object's icon follows its position and heading; a static one stays.
		truck.transform.position = new Vector3 (-5, 0, 7);
		truck.transform.rotation = Quaternion.Euler (0, 90, 0);
		house.transform.position = new Vector3 (50, 0, 50);
		Engine.Frame ();
		Near (new Vector3 (-5, 580, 7), truckIcon.transform.position);
		Near (new Vector3 (1, 0, 0), truckIcon.transform.up);
		Near (new Vector3 (0, 580, 0), houseIcon.transform.position);

		truck.SetActive (false);
		Assert.False (truckIcon.activeSelf);
		truck.SetActive (true);
		Assert.True (truckIcon.activeSelf);
		Object.Destroy (truck);
		Engine.Frames (2);
		Assert.False (truckIcon);
		Assert.True (houseIcon);
	}

	[Fact]
	public void CollectedObjectsRespawnElsewhereAndMissionsHideThem ()
	{
		ObjectRespawnManager manager = new GameObject ("Coins").AddComponent<ObjectRespawnManager> ();
		GameObject[] coins = new GameObject[5];
		for (int i = 0; i < 5; i++) {
			coins[i] = new GameObject ("Coin" + i);
			coins[i].transform.SetParent (manager.transform);
			ObjectRespawn respawn = coins[i].AddComponent<ObjectRespawn> ();
			respawn.manager = manager;
			respawn.AllowedTags = new[] { "AIVehicle", "Vehicle" };
			coins[i].SetActive (i != 1 && i != 4);
		}
		GameObject car = new GameObject ("Car");
		car.tag = "Vehicle";
		Collider carCollider = car.AddComponent<Collider> ();
		Engine.Frame ();

		coins[0].SendMessage ("OnTriggerEnter", new GameObject ("Rock").AddComponent<Collider> ());
		Assert.True (coins[0].activeSelf);
		coins[0].SendMessage ("OnTriggerEnter", carCollider);
		// The only hidden coin the manager may pick (never the last) comes back.
		Assert.Equal (new[] { false, true, true, true, false }, System.Array.ConvertAll (coins, c => c.activeSelf));

		manager.DisableObjects ();
		Assert.Equal (0, manager.transform.GetActiveChilds ());
		manager.EnableObjects ();
		Assert.Equal (new[] { false, true, true, true, false }, System.Array.ConvertAll (coins, c => c.activeSelf));
	}

	[Fact]
	public void NitroPickupFillsTheTankUpToTheTunedMaxAndRespawnsElsewhere ()
	{
		Map (nitroLevel: 2);
		GameObject bottles = new GameObject ("NitroPickups");
		bottles.tag = "NitroPickupManager";
		bottles.AddComponent<NitroPickupManager> ();
		bottles.AddComponent<Reset> ();
		NitroPickup[] pickups = new NitroPickup[4];
		for (int i = 0; i < 4; i++) {
			GameObject bottle = new GameObject ("Bottle" + i);
			bottle.transform.SetParent (bottles.transform);
			pickups[i] = Thing ("Pickup", new Vector3 (0, 1, 20 * i), bottle.transform).AddComponent<NitroPickup> ();
			pickups[i].CollectSound = new AudioClip ();
			bottle.SetActive (i < 2);
		}
		GlobalVariables.NitroTank[0] = 3.5f;
		Engine.Frame ();

		pickups[1].SendMessage ("OnTriggerEnter", VehicleManager.Vehicle.GetComponent<Collider> ());
		// The tank holds NitroTankMax 2 + level 2 x NitroTankTuning 1, and is saved.
		Assert.Equal (4, GlobalVariables.NitroTank[0]);
		Assert.Equal (4, PlayerPrefs.GetFloat ("NitroTank0", 0));
		Assert.Equal (1, MapScene.Camera.GetComponent<AudioSource> ().oneShotCount);
		Assert.False (pickups[1].transform.parent.gameObject.activeSelf);
		Assert.True (pickups[0].gameObject.activeInHierarchy);
		Assert.Equal (2, bottles.transform.GetActiveChilds ());

		MapScene.IngameUI.ResetObjects ();
		Assert.Equal (new[] { true, true, false, false }, System.Array.ConvertAll (pickups, p => p.gameObject.activeInHierarchy));
	}

	[Fact]
	public void WorldResetPutsObjectsBackAndClosesPanelAndDoor ()
	{
		Map ();
		GameObject sign = Thing ("Sign", new Vector3 (5, 1, 5));
		sign.AddComponent<Reset> ();
		GameObject barrel = Thing ("Barrel", new Vector3 (-5, 1, 5));
		barrel.AddComponent<Rigidbody> ();
		barrel.AddComponent<Reset> ().objectType = Reset.ObjectTypes.Rigidbody;
		GameObject barrier = Thing ("Barrier", new Vector3 (0, 1, 8));
		barrier.AddComponent<Rigidbody> ();
		barrier.AddComponent<Force> ();
		barrier.AddComponent<Reset> ().objectType = Reset.ObjectTypes.ForcedRigidbody;
		GameObject bottle = new GameObject ("NitroBottle");
		bottle.AddComponent<Reset> ().objectType = Reset.ObjectTypes.NitroBottle;
		NitroPickup pickup = Thing ("Pickup", new Vector3 (0, 1, -10), bottle.transform).AddComponent<NitroPickup> ();
		pickup.AttemtRespawn = false;
		GameObject garage = new GameObject ("Garage (1)");
		garage.transform.position = new Vector3 (20, 0, 0);
		GarageObject door = garage.AddComponent<GarageObject> ();
		door.GarageDoorAnim = garage.AddComponent<Animation> ();
		door.CarSpawn = door.GarageDoor = garage.transform;
		Engine.Frame ();
		Assert.Equal ("GarageDoorOpen", door.GarageDoorAnim.lastPlayed);

		sign.transform.position = new Vector3 (9, 9, 9);
		sign.transform.rotation = Quaternion.Euler (0, 45, 0);
		barrel.GetComponent<Rigidbody> ().velocity = new Vector3 (3, 0, 0);
		Hit (barrier, Bumper, new Vector3 (0, 0, -40));
		barrier.GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, 5);
		pickup.SendMessage ("OnTriggerEnter", VehicleManager.Vehicle.GetComponent<Collider> ());
		MapScene.MissionManager.UIStartPanel.SetActive (true);
		Engine.Frames (5);
		Assert.False (bottle.activeSelf);

		MapScene.IngameUI.ResetObjects ();
		Near (new Vector3 (5, 1, 5), sign.transform.position);
		Near (Vector3.forward, sign.transform.forward);
		Near (new Vector3 (-5, 1, 5), barrel.transform.position);
		Near (Vector3.zero, barrel.GetComponent<Rigidbody> ().velocity);
		Near (new Vector3 (0, 1, 8), barrier.transform.position);
		Assert.True (barrier.GetComponent<Rigidbody> ().isKinematic);
		Assert.True (bottle.activeSelf);
		Assert.False (MapScene.MissionManager.UIStartPanel.activeSelf);
		Assert.Equal ("GarageDoorClosed", door.GarageDoorAnim.lastPlayed);
	}

	[Fact]
	public void PropsBreakLooseOnAHardHitPayRampageAndKeepTheCarGoing ()
	{
		Map (coinLevel: 1);
		GameObject wall = Thing ("Wall", new Vector3 (0, 1, 10));
		wall.AddComponent<Rigidbody> ();
		Force rampage = wall.AddComponent<Force> ();
		rampage.RampageObject = rampage.KeepVehicleVelocity = true;
		GameObject fence = Thing ("Fence", new Vector3 (3, 1, 10));
		fence.AddComponent<Rigidbody> ();
		fence.AddComponent<Force> ().KeepVehicleVelocity = true;
		Engine.Frame ();
		Assert.True (wall.GetComponent<Rigidbody> ().isKinematic);

		Hit (wall, Bumper, new Vector3 (0, 0, -25), new Vector3 (0, 0, 12));
		Assert.True (wall.GetComponent<Rigidbody> ().isKinematic);
		Assert.Equal (0, GlobalVariables.Coins);
		Hit (wall, Bumper, new Vector3 (0, 0, -31), new Vector3 (0, 0, 15));
		Assert.False (wall.GetComponent<Rigidbody> ().isKinematic);
		// 500 plus 50 per coin multiplier level, saved and shown at once.
		Assert.Equal (550, GlobalVariables.Coins);
		Assert.Equal (550, PlayerPrefs.GetInt ("Coins", 0));
		Assert.Equal ("Rampage: + 550", MapScene.IngameUI.OneTimeStuntText.text);
		Near (new Vector3 (0, 0, 15), CarBody.velocity);
		// A loose prop pays no more.
		Hit (wall, Bumper, new Vector3 (0, 0, -40));
		Assert.Equal (550, GlobalVariables.Coins);

		// Only a vehicle collider hands the velocity on; a plain prop pays nothing.
		Hit (fence, VehicleManager.Vehicle.GetComponent<Collider> (), new Vector3 (0, 0, -40), new Vector3 (0, 0, 99));
		Assert.False (fence.GetComponent<Rigidbody> ().isKinematic);
		Near (new Vector3 (0, 0, 15), CarBody.velocity);
		Assert.Equal (550, GlobalVariables.Coins);
	}

	[Fact]
	public void WorldBorderPausesUntilItsWindowIsClosed ()
	{
		Map ();
		GameObject window = new GameObject ("BorderWindow", typeof (RectTransform));
		window.transform.SetParent (MapScene.Canvas);
		window.SetActive (false);
		WorldBorder border = Thing ("WorldBorder", new Vector3 (0, 0, 1000)).AddComponent<WorldBorder> ();
		border.Window = window;
		border.ingameUI = MapScene.IngameUI;
		Engine.Frame ();
		CarBody.velocity = new Vector3 (0, 0, 10);

		Hit (border.gameObject, Thing ("Rock", Vector3.zero).GetComponent<Collider> (), new Vector3 (0, 0, 10));
		Assert.False (window.activeSelf);
		Hit (border.gameObject, Bumper, new Vector3 (0, 0, -10));
		Assert.True (window.activeSelf);
		Assert.True (MapScene.IngameUI.GamePaused);
		Assert.True (CarBody.isKinematic);

		border.OpenPlayStore ();
		Assert.Equal (GlobalVariables.ProVersionLink, Application.lastOpenedURL);
		border.CloseWindow ();
		MapScene.IngameUI.Resume ();
		Assert.False (window.activeSelf);
		Assert.False (MapScene.IngameUI.GamePaused);
		Assert.False (CarBody.isKinematic);
	}

	[Fact]
	public void MiniMapCentresZoomsAndPansWithinItsBounds ()
	{
		Map ();
		GameObject map = new GameObject ("MiniMap");
		map.transform.position = new Vector3 (0, 600, 0);
		map.SetActive (false);
		new GameObject ("MiniMapCamera", typeof (Camera)).transform.SetParent (map.transform);
		MiniMap miniMap = map.AddComponent<MiniMap> ();
		miniMap.MoveSensitivity = 1;
		miniMap.MaxX = miniMap.MaxY = 500;
		Engine.Frame ();
		VehicleManager.Vehicle.transform.position = new Vector3 (100, 0.5f, -40);

		map.SetActive (true);
		Transform cam = miniMap.cam.transform;
		Near (new Vector3 (100, 600, -40), cam.position);
		Assert.Equal (1600, miniMap.cam.orthographicSize);

		// Fingers 2 px further apart zoom in by 2 x 100 x 1600 / 1280; far apart, to MinZoom.
		Input.SetTouches (Finger (600, -1, 0), Finger (700, 1, 0));
		Engine.Frame ();
		Assert.Equal (1350, miniMap.cam.orthographicSize);
		Input.SetTouches (Finger (500, -100, 0), Finger (800, 100, 0));
		Engine.Frame ();
		Assert.Equal (50, miniMap.cam.orthographicSize);
		Input.SetTouches (Finger (600, 1000, 0), Finger (700, -1000, 0));
		Engine.Frame ();
		Assert.Equal (1600, miniMap.cam.orthographicSize);

		// One finger drags the map by delta x size / width, up to MaxX / MaxY.
		Input.SetTouches (Finger (600, 64, 32));
		miniMap.OnDrag (new PointerEventData ());
		Near (new Vector3 (20, 600, -80), cam.position);
		Input.SetTouches (Finger (600, 1280, -1280));
		miniMap.OnDrag (new PointerEventData ());
		Near (new Vector3 (-500, 600, 500), cam.position);
		Input.SetTouches ();

		miniMap.SmoothCenterOnVehicle ();
		Engine.Frames (10);
		Assert.True (Vector3.Distance (cam.position, new Vector3 (100, 600, -40)) > 5);
		Engine.Frames (20);
		Near (new Vector3 (100, 600, -40), cam.position);
		// Once there, it no longer follows.
		VehicleManager.Vehicle.transform.position = Vector3.zero;
		Engine.Frame ();
		Near (new Vector3 (100, 600, -40), cam.position);
	}

	static Touch Finger (float x, float dx, float dy)
	{
		return new Touch { position = new Vector2 (x, 360), deltaPosition = new Vector2 (dx, dy), phase = TouchPhase.Moved };
	}

	[Fact]
	public void ReplayPlaysTheRecordedDriveAndGivesControlBack ()
	{
		Map ();
		Replay replay = MapScene.Camera.gameObject.AddComponent<Replay> ();
		Engine.Frame ();
		Driving car = VehicleManager.driving;
		WheelCollider[] wheels = car.GetComponentsInChildren<WheelCollider> ();
		// Driving ahead, steering right, the rear wheels sliding: a drift.
		CarBody.velocity = new Vector3 (0, 0, 10);
		Input.acceleration = new Vector3 (0.5f, 0, 0);
		wheels[2].sidewaysSlip = wheels[3].sidewaysSlip = 0.5f;
		Engine.Frames (4);
		float steer = car.steerAngle;
		Assert.True (steer > 20);
		Assert.True (Driving.WheelLostGrip);

		CarBody.velocity = Vector3.zero;
		car.transform.position = new Vector3 (50, 0.5f, 50);
		Input.acceleration = Vector3.zero;
		replay.StartReplay ();
		Engine.Frame ();
		// The first tick, taken before the car moved or steered.
		Near (new Vector3 (0, 0.5f, 0), car.transform.position);
		Assert.Equal (0, car.steerAngle);
		Assert.False (Driving.WheelLostGrip);
		Assert.False (car.active);
		Assert.True (CarBody.isKinematic);
		Assert.False (wheels[0].enabled);

		Engine.Frames (4);
		Near (new Vector3 (0, 0.5f, 0.6f), car.transform.position);
		Assert.Equal (steer, car.steerAngle);
		Assert.True (Driving.WheelLostGrip);
		Assert.True (car.active);
		Assert.False (CarBody.isKinematic);
		Assert.True (wheels[0].enabled);
		Assert.Empty (replay.vehicleInfo);
		Assert.False (Replay.isReplaying);
	}
}
