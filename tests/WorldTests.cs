/*
 * Tests the world objects and HUD components through the test engine. Each test builds its objects
 * by hand, often on top of the map scene, then runs Engine.Frame so their start-up code runs. It
 * then acts on them with SendMessage collisions and triggers, faked touches, tilt or screen size,
 * and further frames, and asserts on positions, active states, saved values and UI fields. The car
 * helpers read VehicleManager.Vehicle on every call, so they work only after Map has built the
 * scene.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The world's objects (most on the map scene) and the HUD helpers.
/// </summary>
public class WorldTests : TestScene
{
	/// <summary>
	/// The check is Vector3's own == operator, so values that differ only by float rounding still
	/// pass; both vectors go into the failure message.
	/// </summary>
	static void Near (Vector3 expected, Vector3 actual) { Assert.True (expected == actual, actual + " != " + expected); }

	// The map scene with the saved tuning; objects made before the first frame belong to it.
	static void Map (int coinLevel = 0, int nitroLevel = 0)
	{
		// Seven levels, the length Load pads older saves to. Slot 3 carries the coin level and
		// slot 6 the nitro level. The array is written before MapScene.Build so the car is built
		// with it.
		PlayerPrefsX.SetIntArray ("Tuning0", new[] { 0, 0, 0, coinLevel, 0, 0, nitroLevel });
		MapScene.Build ();
	}

	static GameObject Thing (string name, Vector3 position, Transform parent = null)
	{
		// The position is set before SetParent, whose default keeps the world position, so the
		// point stays in world space under any parent.
		GameObject thing = new GameObject (name);
		thing.transform.position = position;
		thing.transform.SetParent (parent);
		thing.AddComponent<Collider> ();
		return thing;
	}

	static T Add<T> (string name, Transform parent = null) where T : Component
	{
		// The object gets a RectTransform like a UI element. Asking for Transform or RectTransform
		// returns that existing component instead of adding a second one.
		GameObject go = new GameObject (name, typeof (RectTransform));
		if (parent != null) go.transform.SetParent (parent);
		return go.GetComponent<T> () ?? go.AddComponent<T> ();
	}

	static Material Mat () { return new Material (Shader.Find ("Standard")); }

	static Rigidbody CarBody { get { return VehicleManager.Vehicle.GetComponent<Rigidbody> (); } }
	static Collider CarCollider { get { return VehicleManager.Vehicle.GetComponent<Collider> (); } }
	// The front vehicle collider, which meets what the car drives into.
	static Collider Bumper { get { return VehicleManager.Vehicle.transform.FindChild ("Cube2").GetComponent<Collider> (); } }

	static void Hit (GameObject target, Collider by, float speed, float impact = 0)
	{
		// SendMessage runs the target's OnCollisionEnter at once, with no frame. The speed becomes
		// a relative velocity of (0, 0, -speed), and impact becomes the z of the third vector.
		target.SendMessage ("OnCollisionEnter", new Collision (by, new Vector3 (0, 0, -speed), new Vector3 (0, 0, impact)));
	}

	// A prop in a row along x = 0, 1, 2 at z = 5, reset as type; all but static ones have a body.
	static GameObject Prop (Reset.ObjectTypes type)
	{
		// This relies on the enum's order: reordering Reset.ObjectTypes would move the props away
		// from the positions the reset test expects.
		GameObject prop = Thing (type.ToString (), new Vector3 ((int)type, 1, 5));
		if (type != Reset.ObjectTypes.StaticObject) prop.AddComponent<Rigidbody> ();
		prop.AddComponent<Reset> ().objectType = type;
		return prop;
	}

	/// <summary>
	/// Uses activeInHierarchy, so an object counts as hidden when it or any parent is inactive.
	/// </summary>
	static bool[] Shown (Component[] all) { return Array.ConvertAll (all, c => c.gameObject.activeInHierarchy); }

	[Fact]
	public void NitroPickupFillsTheTankToItsCapAndRespawns ()
	{
		Map (nitroLevel: 2);
		GameObject bottles = new GameObject ("NitroPickups", typeof (NitroPickupManager), typeof (Reset));
		bottles.tag = "NitroPickupManager";
		NitroPickup[] pickups = new NitroPickup[4];
		for (int i = 0; i < 4; i++) {
			Transform bottle = new GameObject ("Bottle").transform;
			bottle.SetParent (bottles.transform);
			pickups[i] = Thing ("Pickup", new Vector3 (0, 1, 20 * i), bottle).AddComponent<NitroPickup> ();
			// Only the first two bottles start active; the other two are held back.
			bottle.gameObject.SetActive (i < 2);
		}
		DrivingAI ai = RaceScene.BuildAICar ("AICar", null);
		// The AI car is switched off so it does not drive during the frames; here it only needs a
		// collider that can take a pickup.
		ai.active = false;
		// Half a unit below the cap of 4 worked out below, so the saved 4 shows the tank stops at
		// its cap.
		GlobalVariables.NitroTank[0] = 3.5f;
		Engine.Frame ();

		pickups[1].SendMessage ("OnTriggerEnter", CarCollider);
		// NitroTankMax 2 + level 2 x NitroTankTuning 1, saved.
		Assert.Equal (4, PlayerPrefs.GetFloat ("NitroTank0", 0));
		Assert.Equal (1, MapScene.Camera.GetComponent<AudioSource> ().oneShotCount);
		Assert.False (pickups[1].gameObject.activeInHierarchy);
		// The count of active bottles is still 2 after one is taken.
		Assert.Equal (2, bottles.transform.GetActiveChilds ());

		ai.NitroTank = 1.5f;
		pickups[0].SendMessage ("OnTriggerEnter", ai.GetComponent<Collider> ());
		// The AI tank ends at 2, the base NitroTankMax with no nitro level added.
		Assert.Equal (2, ai.NitroTank);

		MapScene.IngameUI.ResetObjects ();
		// The reset restores the starting layout: the taken pickup comes back and the held-back
		// ones are hidden again.
		Assert.Equal (new[] { true, true, false, false }, Shown (pickups));
	}

	[Fact]
	public void CollectedObjectsRespawnElsewhere ()
	{
		ObjectRespawnManager manager = new GameObject ("Coins").AddComponent<ObjectRespawnManager> ();
		ObjectRespawn[] coins = new ObjectRespawn[5];
		for (int i = 0; i < 5; i++) {
			coins[i] = Thing ("Coin", Vector3.zero, manager.transform).AddComponent<ObjectRespawn> ();
			coins[i].manager = manager;
			coins[i].AllowedTags = new[] { "AIVehicle", "Vehicle" };
			// Coins 1 and 4 start hidden, so they are the two candidates to come back.
			coins[i].gameObject.SetActive (i != 1 && i != 4);
		}
		GameObject car = Thing ("Car", Vector3.zero);
		car.tag = "Vehicle";
		coins[0].SendMessage ("OnTriggerEnter", Thing ("Rock", Vector3.zero).GetComponent<Collider> ());
		// A rock's collider has no allowed tag, so the coin stays.
		Assert.True (coins[0].gameObject.activeSelf);
		// Coin 1 or the last coin comes back, never the collected one; in time the last one does.
		for (int tries = 0; !coins[4].gameObject.activeSelf && tries < 30; tries++) {
			// Each try restores the same start: coin 1 is hidden again and coin 0 is shown, ready
			// to be taken.
			coins[1].gameObject.SetActive (false);
			coins[0].gameObject.SetActive (true);
			coins[0].SendMessage ("OnTriggerEnter", car.GetComponent<Collider> ());
			Assert.False (coins[0].gameObject.activeSelf);
			// Exactly one of the two hidden coins comes back per collection.
			Assert.NotEqual (coins[1].gameObject.activeSelf, coins[4].gameObject.activeSelf);
		}
		// The loop stops after 30 tries, so a respawn that never picks the last coin fails here
		// instead of looping forever.
		Assert.True (coins[4].gameObject.activeSelf);
	}

	[Fact]
	public void WorldResetPutsEverythingBack ()
	{
		Map ();
		GameObject sign = Prop (Reset.ObjectTypes.StaticObject), barrel = Prop (Reset.ObjectTypes.Rigidbody);
		GameObject barrier = Prop (Reset.ObjectTypes.ForcedRigidbody);
		barrier.AddComponent<Force> ();
		GameObject bottle = new GameObject ("NitroBottle");
		bottle.AddComponent<Reset> ().objectType = Reset.ObjectTypes.NitroBottle;
		NitroPickup pickup = Thing ("Pickup", new Vector3 (0, 1, -10), bottle.transform).AddComponent<NitroPickup> ();
		// With AttemtRespawn off, the taken pickup's bottle stays hidden until the world reset.
		pickup.AttemtRespawn = false;
		GarageObject garage = new GameObject ("Garage (1)").AddComponent<GarageObject> ();
		garage.GarageDoorAnim = garage.gameObject.AddComponent<Animation> ();
		// The first frame runs after every object is made, so each Reset records its start state
		// here.
		Engine.Frame ();

		sign.transform.position = new Vector3 (9, 9, 9);
		sign.transform.rotation = Quaternion.Euler (0, 45, 0);
		barrel.GetComponent<Rigidbody> ().velocity = new Vector3 (3, 0, 0);
		// A hit at 40 frees the forced rigidbody (see PropsBreakLooseOnAHardHit), so the reset
		// must make it kinematic again.
		Hit (barrier, Bumper, 40);
		barrier.GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, 5);
		pickup.SendMessage ("OnTriggerEnter", CarCollider);
		MapScene.MissionManager.UIStartPanel.SetActive (true);
		// Five frames let the velocities move the bodies away from their start before the reset.
		Engine.Frames (5);
		Assert.False (bottle.activeSelf);

		MapScene.IngameUI.ResetObjects ();
		Near (new Vector3 (0, 1, 5), sign.transform.position);
		Near (Vector3.forward, sign.transform.forward);
		Near (new Vector3 (1, 1, 5), barrel.transform.position);
		Near (Vector3.zero, barrel.GetComponent<Rigidbody> ().velocity);
		Near (new Vector3 (2, 1, 5), barrier.transform.position);
		Assert.True (barrier.GetComponent<Rigidbody> ().isKinematic);
		Assert.True (bottle.activeSelf);
		Assert.False (MapScene.MissionManager.UIStartPanel.activeSelf);
		// The garage is reset by playing its closing animation.
		Assert.Equal ("GarageDoorClosed", garage.GarageDoorAnim.lastPlayed);
	}

	[Fact]
	public void PropsBreakLooseOnAHardHit ()
	{
		Map (coinLevel: 1);
		GameObject wall = Thing ("Wall", new Vector3 (0, 1, 10));
		Rigidbody wallBody = wall.AddComponent<Rigidbody> ();
		Force rampage = wall.AddComponent<Force> ();
		rampage.RampageObject = rampage.KeepVehicleVelocity = true;
		Engine.Frame ();

		// A hit at 25 leaves the wall held, while 31 frees it, so the break limit lies between
		// these two speeds.
		Hit (wall, Bumper, 25, 12);
		Assert.True (wallBody.isKinematic);
		Hit (wall, Bumper, 31, 15);
		Assert.False (wallBody.isKinematic);
		// 500 plus 50 per coin multiplier level, saved and shown at once.
		Assert.Equal (550, PlayerPrefs.GetInt ("Coins", 0));
		Assert.Equal ("Rampage: + 550", MapScene.IngameUI.OneTimeStuntText.text);
		// The car keeps the speed it hit with.
		Near (new Vector3 (0, 0, 31), CarBody.velocity);
		// Once free, the wall pays no second reward.
		Hit (wall, Bumper, 40);
		Assert.Equal (550, GlobalVariables.Coins);
	}

	[Fact]
	public void WorldBorderPausesTheGame ()
	{
		Map ();
		WorldBorder border = Thing ("WorldBorder", new Vector3 (0, 0, 1000)).AddComponent<WorldBorder> ();
		border.Window = Add<RectTransform> ("BorderWindow", MapScene.Canvas).gameObject;
		border.Window.SetActive (false);
		border.ingameUI = MapScene.IngameUI;
		Engine.Frame ();

		// Even a slow hit at 10 opens the window and pauses.
		Hit (border.gameObject, Bumper, 10);
		Assert.True (border.Window.activeSelf);
		Assert.True (MapScene.IngameUI.GamePaused);

		border.OpenPlayStore ();
		Assert.Equal (GlobalVariables.ProVersionLink, Application.lastOpenedURL);
		border.CloseWindow ();
		Assert.False (border.Window.activeSelf);
	}

	[Fact]
	public void MiniMapZoomsAndPansWithinBounds ()
	{
		Map ();
		GameObject map = new GameObject ("MiniMap");
		map.transform.position = new Vector3 (0, 600, 0);
		// The map stays inactive until the car has been moved, so enabling it centres the camera
		// over the car's new position.
		map.SetActive (false);
		new GameObject ("MiniMapCamera", typeof (Camera)).transform.SetParent (map.transform);
		MiniMap miniMap = map.AddComponent<MiniMap> ();
		miniMap.MoveSensitivity = 1;
		miniMap.MaxX = miniMap.MaxY = 500;
		Engine.Frame ();
		VehicleManager.Vehicle.transform.position = new Vector3 (100, 0.5f, -40);
		Vector3 overCar = new Vector3 (100, 600, -40);

		map.SetActive (true);
		Transform cam = miniMap.cam.transform;
		// The camera keeps the map's height of 600 and takes the car's x and z.
		Near (overCar, cam.position);
		// Fingers 2 px further apart zoom in by 2 x 100 x 1600 / 1280; far apart, to MinZoom.
		foreach (float spread in new[] { 1, 100, -1000 }) {
			Input.SetTouches (Finger (600, -spread, 0), Finger (800, spread, 0));
			Engine.Frame ();
			// The size carries over from one step to the next: from 1600, a spread of 1 gives 1600
			// − 250 = 1350; 100 drops to the floor of 50; −1000 moves the fingers together and
			// zooms back out to 1600.
			Assert.Equal (spread == 1 ? 1350 : spread == 100 ? 50 : 1600, miniMap.cam.orthographicSize);
		}
		// One finger drags the map by delta x size / width, up to MaxX / MaxY.
		Input.SetTouches (Finger (600, 64, 32));
		miniMap.OnDrag (new PointerEventData ());
		Near (new Vector3 (20, 600, -80), cam.position);
		// 1280 px becomes 1600 units, giving x 20 − 1600 = −1580 and z −80 + 1600 = 1520, which
		// clamp to −500 and 500.
		Input.SetTouches (Finger (600, 1280, -1280));
		miniMap.OnDrag (new PointerEventData ());
		Near (new Vector3 (-500, 600, 500), cam.position);
		// Clears the touches so the frames that follow neither pinch nor drag.
		Input.SetTouches ();

		miniMap.SmoothCenterOnVehicle ();
		Engine.Frames (10);
		// The centring moves gradually and is still short of the car after 10 frames.
		Assert.True (Vector3.Distance (cam.position, overCar) > 5);
		Engine.Frames (20);
		Near (overCar, cam.position);
	}

	static Touch Finger (float x, float dx, float dy)
	{
		// Every finger sits at height 360 and only x and the delta vary. The Moved phase makes it
		// count as a pinch or drag in this frame.
		return new Touch { position = new Vector2 (x, 360), deltaPosition = new Vector2 (dx, dy), phase = TouchPhase.Moved };
	}

	[Fact]
	public void MiniMapIconsFollowTheirObjects ()
	{
		MiniMapIcon truck = new GameObject ("Truck").AddComponent<MiniMapIcon> ();
		truck.transform.position = new Vector3 (10, 2, 30);
		truck.sprite = new Sprite ();
		truck.Static = false;
		GameObject house = new GameObject ("House", typeof (MiniMapIcon));
		Engine.Frame ();
		// The icons are created on the first frame and named after their objects.
		GameObject icon = GameObject.Find ("TruckMiniMap_Icon"), houseIcon = GameObject.Find ("HouseMiniMap_Icon");
		// Icons sit at height 580 whatever the object's own height, so the truck at y 2 still
		// gives 580.
		Near (new Vector3 (10, 580, 30), icon.transform.position);
		Assert.Same (truck.sprite, icon.GetComponent<SpriteRenderer> ().sprite);

		// A moving object's icon follows its position and heading; a static one stays.
		truck.transform.position = new Vector3 (-5, 0, 7);
		truck.transform.rotation = Quaternion.Euler (0, 90, 0);
		house.transform.position = new Vector3 (50, 0, 50);
		Engine.Frame ();
		Near (new Vector3 (-5, 580, 7), icon.transform.position);
		// The icon's up axis follows the object's heading: a yaw of 90 points it along +x.
		Near (new Vector3 (1, 0, 0), icon.transform.up);
		Near (new Vector3 (0, 580, 0), houseIcon.transform.position);

		truck.gameObject.SetActive (false);
		Assert.False (icon.activeSelf);
		truck.gameObject.SetActive (true);
		Assert.True (icon.activeSelf);
		UnityEngine.Object.Destroy (truck.gameObject);
		Engine.Frames (2);
		// Unity's bool conversion is false for a destroyed object, so the icon went with its truck
		// within two frames.
		Assert.False (icon);
		Assert.True (houseIcon);
	}

	[Fact]
	public void ReplayPlaysTheDriveBack ()
	{
		Map ();
		Replay replay = MapScene.Camera.gameObject.AddComponent<Replay> ();
		Engine.Frame ();
		Driving car = VehicleManager.driving;
		WheelCollider[] wheels = car.GetComponentsInChildren<WheelCollider> ();
		// Ahead, steering right, the rear wheels sliding: a drift.
		CarBody.velocity = new Vector3 (0, 0, 10);
		Input.acceleration = new Vector3 (0.5f, 0, 0);
		// Indices 2 and 3 are taken as the rear wheels, in the order GetComponentsInChildren
		// returns them.
		wheels[2].sidewaysSlip = wheels[3].sidewaysSlip = 0.5f;
		Engine.Frames (4);
		float steer = car.steerAngle;
		Assert.True (steer > 20 && Driving.WheelLostGrip);

		CarBody.velocity = Vector3.zero;
		car.transform.position = new Vector3 (50, 0.5f, 50);
		Input.acceleration = Vector3.zero;
		// The car is moved and stopped first, so the position check that follows shows values
		// coming from the recording.
		replay.StartReplay ();
		Engine.Frame ();
		// The first tick, taken before the car moved or steered.
		Near (new Vector3 (0, 0.5f, 0), car.transform.position);
		Assert.Equal (0, car.steerAngle);
		Assert.False (Driving.WheelLostGrip || car.active);
		Assert.True (CarBody.isKinematic);

		Engine.Frames (4);
		// The last recorded tick. The drive's steering and drift come back, then the car is handed
		// back: physics on, replay over and the recorded ticks cleared.
		Near (new Vector3 (0, 0.5f, 0.6f), car.transform.position);
		Assert.Equal (steer, car.steerAngle);
		Assert.True (Driving.WheelLostGrip && car.active);
		Assert.False (CarBody.isKinematic || Replay.isReplaying);
		Assert.Empty (replay.vehicleInfo);
	}

	[Fact]
	public void TriggerSendsOnceForAFilteredTag ()
	{
		ObjectRespawnManager coins = Add<ObjectRespawnManager> ("Coins");
		Transform coin = Add<Transform> ("Coin", coins.transform), hidden = Add<Transform> ("Coin", coins.transform);
		hidden.gameObject.SetActive (false);
		Trigger trigger = Add<Trigger> ("Zone");
		trigger.Target = coins.gameObject;
		trigger.Method = "DisableObjects";
		// Vehicle is listed twice, yet the message must still go only once.
		trigger.TagFilter = new[] { "AIVehicle", "Vehicle", "Vehicle" };
		Collider car = Add<Collider> ("Car"), rock = Add<Collider> ("Rock");
		car.tag = "Vehicle";
		trigger.SendMessage ("OnTriggerEnter", rock);
		Assert.True (coin.gameObject.activeSelf);
		trigger.SendMessage ("OnTriggerEnter", car);
		Assert.False (coin.gameObject.activeSelf);
		// Sent once: a second DisableObjects would have saved the coin as hidden.
		coins.EnableObjects ();
		Assert.True (coin.gameObject.activeSelf);
		Assert.False (hidden.gameObject.activeSelf);
	}

	[Fact]
	public void HudFitsTheScreenWidth ()
	{
		Text label = Add<Text> ("Label");
		label.gameObject.AddComponent<AutoResizeableText> ();
		RectTransform panel = Add<AutoResizeableUI> ("Panel").GetComponent<RectTransform> ();
		AutoScaleableUI icon = Add<AutoScaleableUI> ("Icon");
		icon.SizeMultiplier = new Vector2 (0.01f, 0.1f);
		ProgressBar progress = Add<ProgressBar> ("Progress");
		progress.GetComponent<RectTransform> ().sizeDelta = new Vector2 (200, 20);
		progress.Bar = Add<RectTransform> ("Bar", progress.transform);
		progress.Value = 0.25f;
		Engine.Frame ();
		// At the 1280 px default the font is 1280 / 30 = 42. The panel at 250 × 120 is at its
		// maxima.
		Assert.Equal (1280 / 30, label.fontSize);
		Assert.True (new Vector2 (250, 120) == panel.sizeDelta);
		Near (new Vector3 (0.12f, 1, 1), icon.transform.localScale);
		Near (new Vector3 (-150 - 200, -10, 20), progress.Bar.localPosition);

		// Below their maxima the sizes follow the width.
		Screen.SetResolution (600, 400, true);
		Engine.Frame ();
		// 600 / 30 = 20, so the font follows the width.
		Assert.Equal (20, label.fontSize);
		Assert.True (new Vector2 (150, 65) == panel.sizeDelta);
		Near (new Vector3 (0.06f, 0.6f, 1), icon.transform.localScale);
	}

	[Fact]
	public void HudWidgets ()
	{
		Transform view = Add<RectTransform> ("Tabs"), bar = Add<RectTransform> ("Buttons", view);
		Button[] tabs = new Button[3];
		GameObject[] pages = new GameObject[3];
		for (int i = 0; i < 3; i++) tabs[i] = Add<Button> ("Tab", bar);
		for (int i = 0; i < 3; i++) pages[i] = Add<RectTransform> ("Page", view).gameObject;
		// Tab 1 starts open, so only the second page is shown after the first frame.
		view.gameObject.AddComponent<TabbedView> ().ActiveStartTab = 1;
		Text text = Add<Text> ("Title");
		TextMesh mesh = Add<TextMesh> ("Sign");
		foreach (Component c in new Component[] { text, mesh }) {
			TextTranslator t = c.gameObject.AddComponent<TextTranslator> ();
			t.TextMesh = c == mesh;
			t.TextInEnglish = "Garage";
			t.TextInGerman = "Werkstatt";
		}
		MeshRenderer car = Add<MeshRenderer> ("Car");
		car.sharedMaterial = Mat ();
		ColorPickerTester tester = Add<ColorPickerTester> ("Tester");
		tester.renderer = car;
		tester.picker = Add<HSVPicker> ("Picker");
		tester.picker.hsvSlider = Add<Transform> ("HueSlider").gameObject;
		Add<Slider> ("Slider", tester.picker.hsvSlider.transform);
		Options.Language = 1;
		Engine.Frame ();
		Assert.Equal (new[] { false, true, false }, Array.ConvertAll (pages, p => p.activeSelf));
		// Language 1 sets both the UI Text and the TextMesh to the German string.
		Assert.Equal (new[] { "Werkstatt", "Werkstatt" }, new[] { text.text, mesh.text });

		tabs[2].onClick.Invoke ();
		Assert.Equal (new[] { false, false, true }, Array.ConvertAll (pages, p => p.activeSelf));
		// The clicked tab's page opens, and its own button stops being interactable.
		Assert.Equal (new[] { true, true, false }, Array.ConvertAll (tabs, t => t.interactable));
		tester.picker.MoveCursor (1, 1, false);
		// The car's material colour follows the picker: the cursor at (1, 1), with the hue slider
		// at its start, gives pure red.
		Assert.Equal (Color.red, car.material.color);
		Options.Language = 0;
		Engine.Frame ();
		// The translator picks up the language change on the next frame.
		Assert.Equal ("Garage", mesh.text);
	}

	[Fact]
	public void SurfacesAndProps ()
	{
		MeshRenderer road = Add<MeshRenderer> ("Road");
		road.transform.localScale = new Vector3 (4, 1, 8);
		road.sharedMaterials = new[] { Mat (), Mat () };
		road.gameObject.AddComponent<ScrollTexture> ().ScrollSpeedY = 2;
		ScrollTextureAdvanced advanced = road.gameObject.AddComponent<ScrollTextureAdvanced> ();
		advanced.MaterialIndex = 1;
		advanced.ShaderTextureName = new[] { "_DetailAlbedoMap" };
		advanced.ScrollSpeeds = new[] { new Vector2 (0, -3) };
		road.gameObject.AddComponent<TextureUVScaler> ();
		MeshRenderer line = Add<MeshRenderer> ("Line", road.transform);
		line.sharedMaterial = Mat ();
		line.gameObject.AddComponent<TextureUVScaler> ().UseParentScale = true;
		road.gameObject.AddComponent<Rigidbody> ();
		road.gameObject.AddComponent<RigidbodyConfig> ().CenterOfMass = new Vector3 (0, -0.5f, 0.2f);
		GameObject smoke = Add<DestroyTimer> ("Smoke").gameObject;
		smoke.GetComponent<DestroyTimer> ().Destroy (0.1f);
		Engine.Frames (3);
		// The last Update ran at time 0.04.
		Assert.True (new Vector2 (0.04f, 0.08f) == road.materials[0].GetTextureOffset ("_MainTex"));
		// The advanced scroller works on material 1's named texture: −3 × 0.04 = −0.12.
		Assert.True (new Vector2 (0, -0.12f) == road.materials[1].GetTextureOffset ("_DetailAlbedoMap"));
		Assert.True (new Vector2 (4, 1) == road.material.GetTextureScale ("_MainTex"));
		// The line, using its parent's scale, gets the same tiling as the road.
		Assert.True (new Vector2 (4, 1) == line.material.GetTextureScale ("_MainTex"));
		Near (new Vector3 (0, -0.5f, 0.2f), road.GetComponent<Rigidbody> ().centerOfMass);
		// The 0.1 s timer has not run out by time 0.04; three more frames pass it.
		Assert.True (smoke);
		Engine.Frames (3);
		Assert.False (smoke);
	}

	[Fact]
	public void Utilities ()
	{
		Assert.Equal (typeof (Driving), TypeUtility.FindType ("Driving"));
		// Lookup is case-sensitive by default; the third argument true makes it ignore case.
		Assert.Null (TypeUtility.FindType ("driving"));
		Assert.Equal (typeof (Driving), TypeUtility.FindType ("driving", false, true));
		Assert.Equal (typeof (Text), TypeUtility.FindType ("unityengine.ui.text", true, true));
		// With the second argument true, only the namespace-qualified name matches, so bare Text
		// is not found.
		Assert.Null (TypeUtility.FindType ("Text", true));

		Transform root = Add<Transform> ("Root");
		Transform[] children = { Add<Transform> ("A", root), Add<Transform> ("B", root), Add<Transform> ("C", root) };
		children[1].gameObject.SetActive (false);
		Assert.Equal (2, root.GetActiveChilds ());
		// B is inactive yet still counts for the index, so C is 2.
		Assert.Equal (2, children[2].GetChildIndex ());
	}

	[Fact]
	public void EditorAids ()
	{
		Transform path = Add<Transform> ("Path");
		// The path stays inactive while its points are added; turning it on numbers them in child
		// order.
		path.gameObject.SetActive (false);
		AIPath aiPath = path.gameObject.AddComponent<AIPath> ();
		foreach (Vector3 point in new[] { new Vector3 (0, 0, 0), new Vector3 (0, 0, 10), new Vector3 (10, 0, 10) })
			Add<AIPathObject> ("Point", path).transform.position = point;
		path.gameObject.SetActive (true);
		Assert.Equal (2, path.GetChild (2).GetComponent<AIPathObject> ().Index);

		path.SendMessage ("OnDrawGizmos");
		// Each point faces the previous one, the first faces the last.
		Near (new Vector3 (0, 0, -1), aiPath.PathObjects[1].forward);
		// The first point faces the last, from (0, 0, 0) toward (10, 0, 10): the diagonal,
		// normalised.
		Near (new Vector3 (1, 0, 1) / (float)Math.Sqrt (2), aiPath.PathObjects[0].forward);

		path.GetChild (1).name = "Moved";
		aiPath.UpdateNames ();
		// UpdateNames renames each point by its index, whatever name it had.
		Assert.Equal ("(1)", path.GetChild (1).name);

		// StreetSnapPoints reads the vertex count when asked to find a point.
		StreetSnapPoints.verteciesLength = 0;
		MeshFilter street = Add<MeshFilter> ("Street");
		street.sharedMesh = new Mesh { vertices = new Vector3[3] };
		street.gameObject.AddComponent<StreetSnapPoints> ().FindPointIndex = true;
		street.SendMessage ("OnDrawGizmos");
		// The count was reset to 0 first, so the 3 can only come from the street mesh's vertices.
		Assert.Equal (3, StreetSnapPoints.verteciesLength);
	}
}
