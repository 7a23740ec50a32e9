/*
 * Builds the garage scene (GarageScene) or the map part it needs (BuildMap), then drives them
 * through their public methods and checks the UI, GlobalVariables and PlayerPrefs. Engine.Frame
 * and Engine.Frames move the scripts forward. Coins, owned cars, tuning levels and options are set
 * before a scene is built, so the scene's start reads them. Each test builds the scene, runs one
 * frame so its scripts start, acts, and runs another frame before it checks any UI that refreshes
 * in Update. The small helpers read widgets through the child layout GarageScene gives them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ChartboostSDK;
using Xunit;
using Object = UnityEngine.Object;

public class GarageTests : TestScene
{
	static Material ChassisOf (Garage garage)
	{
		// GetChild(0) is the model's Body, which holds the Chassis. Reading .material gets the
		// renderer's own instance, and painting changes that instance.
		return garage.VehicleClone.transform.GetChild (0).FindChild ("Chassis").GetComponent<MeshRenderer> ().material;
	}

	static string Label (Component widget)
	{
		// The first child is the Label that GarageScene adds under every Button, or the Price text
		// under the lock image.
		return widget.transform.GetChild (0).GetComponent<Text> ().text;
	}

	// The garage with these coins saved, started, its tuning panel open.
	static GarageScene WithTuningPanel (int coins)
	{
		// These are set before the scene exists, so the garage's first frame shows them.
		GlobalVariables.Coins = coins;
		GlobalVariables.SetCoins ();
		GarageScene scene = new GarageScene ();
		// The first frame starts the scene's scripts. The second frame, after opening, lets the
		// tuning panel fill its texts.
		Engine.Frame ();
		scene.Garage.OpenTuningPanel ();
		Engine.Frame ();
		return scene;
	}

	// Buy button shown and usable, tuning button shown, back button usable, lock shown.
	static bool[] Buttons (Garage garage)
	{
		return new[] { garage.BuyButton.gameObject.activeSelf, garage.BuyButton.interactable, garage.TuningButton.gameObject.activeSelf,
			garage.BackButton.interactable, garage.LockImage.gameObject.activeSelf };
	}

	[Fact]
	public void BrowsingShowsEachCarAndMakesAnOwnedOneCurrent ()
	{
		GlobalVariables.Coins = 2500;
		GlobalVariables.BoughtCars[1] = 1;
		GlobalVariables.CurrentCar = 1;
		GlobalVariables.vehicleData[1].Paint = Color.red;
		PlayerPrefsX.SetIntArray ("Tuning1", new[] { 2, 1, 1, 0, 0, 0, 0 });
		Garage garage = new GarageScene ().Garage;
		Engine.Frame ();
		Assert.Equal ("Car1(Clone)", garage.VehicleClone.name);
		Assert.True (ChassisOf (garage).color == Color.red);
		// Car 1's top speed is 100 + 10 x 1 = 110, and two top-speed steps of +10 make 130. The
		// other stats come from the saved tuning levels.
		Assert.Equal (new[] { "130", "3,550", "0", "50", "25,000" }, Array.ConvertAll (garage.VehicleStatsValues, t => t.text));
		// Each bar is its stat divided by the matching StatsMax entry, here 130 / 400.
		Assert.Equal (130f / 400, garage.VehicleStatsBars[0].Value, 5);
		// An owned car hides the buy button and the lock, and shows tuning.
		Assert.Equal (new[] { false, true, true, true, false }, Buttons (garage));

		GlobalVariables.Coins = 1500;
		// Car 2 costs 2 x 1000 = 2000. With 1500 coins the buy button is shown but can't be used.
		garage.VehicleAdd ();
		Engine.Frame ();
		Assert.False (garage.BuyButton.interactable);
		// Raising the coins re-enables buying on the next frame without browsing again, so the
		// check runs each frame.
		GlobalVariables.Coins = 2500;
		Engine.Frame ();
		Assert.Equal ("2,000", Label (garage.LockImage));
		Assert.Equal (new[] { true, true, false, false, true }, Buttons (garage));
		// Browsing to a car that isn't owned leaves the saved current car at 1.
		Assert.Equal (1, PlayerPrefs.GetInt ("CurrentCar", -1));

		// Cars 3 and up are the pro version's, whatever the coins.
		GlobalVariables.Coins = 99999;
		garage.VehicleAdd ();
		Engine.Frame ();
		// The pro car greys the view and offers the store link.
		Assert.True (garage.grayscale.enabled && garage.PlayStoreButton.activeSelf);
		Assert.Equal ("Pro Version", Label (garage.LockImage));
		Assert.False (garage.BuyButton.interactable);

		// Three steps back from car 3 reach car 0, which becomes current and clears the
		// pro-version view.
		for (int i = 0; i < 3; i++) garage.VehicleSubtract ();
		Engine.Frame ();
		Assert.Equal (0, PlayerPrefs.GetInt ("CurrentCar", -1));
		Assert.False (garage.grayscale.enabled || garage.PlayStoreButton.activeSelf);
		// Browsing wraps around the 16 cars in both directions, and the clone is swapped at once,
		// without a frame.
		garage.VehicleSubtract ();
		Assert.Equal ("Car15(Clone)", garage.VehicleClone.name);
		garage.VehicleAdd ();
		Engine.Frame ();
		Assert.Equal ("Car0(Clone)", garage.VehicleClone.name);
		// Only one clone stays under the platform, so each swap removes the previous clone.
		Assert.Equal (1, garage.transform.childCount);
	}

	[Fact]
	public void BuyingACarTakesItsPriceAndUnlocksIt ()
	{
		GlobalVariables.Coins = 2500;
		Garage garage = new GarageScene ().Garage;
		Engine.Frame ();
		// The first step from car 0 shows car 1, priced 1000. So 2500 - 1000 = 1500 coins are
		// saved.
		garage.VehicleAdd ();
		Engine.Frame ();
		garage.BuyCar ();
		Assert.Equal (1500, PlayerPrefs.GetInt ("Coins", 0));
		Assert.Equal (1, PlayerPrefsX.GetIntArray ("BoughtCars", 0, 16)[1]);
		Assert.Equal (1, PlayerPrefs.GetInt ("CurrentCar", 0));
		Assert.Equal ("Unlock", garage.LockImage.GetComponent<Animation> ().lastPlayed);
		Engine.Frame ();
		// One frame after buying, the buttons match an owned car but the lock is still shown while
		// it animates. It is hidden a frame later.
		Assert.Equal (new[] { false, true, true, true, true }, Buttons (garage));
		Engine.Frame ();
		Assert.False (garage.LockImage.gameObject.activeSelf);
	}

	// The map's part the garage needs; the car's Driving is off, so the host sets its speed (kmh).
	static GarageObject BuildMap ()
	{
		// The prefab root is inactive, so the car template does nothing until VehicleManager
		// spawns a copy at VehicleSpawn.
		Transform map = new GameObject ("Map").transform;
		GameObject prefabs = GarageScene.Child ("Prefabs", map);
		prefabs.SetActive (false);
		GameObject car = GarageScene.Child ("Car", prefabs.transform, typeof (Collider), typeof (Driving));
		car.GetComponent<Driving> ().enabled = false;
		GameObject camera = GarageScene.Child ("Main Camera", map, typeof (Camera), typeof (SmoothCarFollow), typeof (CameraMovement));
		camera.tag = "MainCamera";
		VehicleManager vehicleManager = camera.AddComponent<VehicleManager> ();
		vehicleManager.Vehicles = new[] { car };
		vehicleManager.VehicleSpawn = GarageScene.Child ("VehicleSpawn", map).transform;
		vehicleManager.VehicleSpawn.position = new Vector3 (0, 0, 100);
		// GarageObject and this test find the mission manager by this tag.
		GarageScene.Child ("MissionManager", map, typeof (MissionManager)).tag = "MissionManager";
		GarageObject garage = GarageScene.Child ("Garage (1)", map).AddComponent<GarageObject> ();
		garage.GarageDoorAnim = garage.gameObject.AddComponent<Animation> ();
		garage.CarSpawn = GarageScene.Child ("CarSpawn", garage.transform).transform;
		// The garage's spawn faces 180 degrees, so a car placed on returning from the garage can
		// be told apart from a fresh spawn at z = 100.
		garage.CarSpawn.position = new Vector3 (0, 0, -8);
		garage.CarSpawn.rotation = Quaternion.Euler (0, 180, 0);
		return garage;
	}

	[Fact]
	public void StoppingInTheGarageEntersItAndGoingBackLeavesAtItsSpawn ()
	{
		// Loading the map first gives the garage a map to remember and return to.
		Application.LoadLevel ("Desert");
		GarageObject garage = BuildMap ();
		Animation door = garage.GarageDoorAnim;
		Engine.Frame ();
		Transform car = VehicleManager.Vehicle.transform;
		// Two passes show that the door opens again after closing. At z = 20 it opens at once. At
		// z = 30 it stays open for more than 95 frames and closes within 105.
		for (int pass = 0; pass < 2; pass++) {
			car.position = new Vector3 (0, 0, 20);
			Engine.Frame ();
			Assert.Equal ("GarageDoorOpen", door.lastPlayed);
			car.position = new Vector3 (0, 0, 30);
			Engine.Frames (95);
			Assert.Equal ("GarageDoorOpen", door.lastPlayed);
			Engine.Frames (10);
			Assert.Equal ("GarageDoorClose", door.lastPlayed);
		}
		// A mission closes the open door; it opens again when the mission ends near it.
		MissionManager missions = GameObject.FindGameObjectWithTag ("MissionManager").GetComponent<MissionManager> ();
		car.position = new Vector3 (0, 0, 20);
		Engine.Frame ();
		// An active mission plays the closed animation, and the door reopens when the mission ends
		// while the car is still near.
		missions.missionActive = true;
		Engine.Frame ();
		Assert.Equal ("GarageDoorClosed", door.lastPlayed);
		missions.missionActive = false;
		Engine.Frame ();
		Assert.Equal ("GarageDoorOpen", door.lastPlayed);

		car.position = Vector3.zero;
		// A car entering the trigger at 30 km/h is stopped, but the level doesn't change while it
		// still moves.
		VehicleManager.driving.kmh = 30;
		garage.SendMessage ("OnTriggerEnter", car.GetComponent<Collider> ());
		Engine.Frames (50);
		Assert.False (VehicleManager.driving.active);
		Assert.Equal ("Desert", Application.loadedLevelName);
		VehicleManager.driving.kmh = 0;
		int stopped = 0;
		for (; Application.loadedLevelName != "Garage" && stopped < 50; stopped++) Engine.Frame ();
		// Once kmh is 0, the garage loads after roughly 0.7 s of frames (the frame count times
		// Time.deltaTime).
		Assert.InRange (stopped * Time.deltaTime, 0.7f, 0.73f);

		// The garage scene takes the map's place; its back button returns to the remembered map,
		// where the remembered garage puts the car at its spawn.
		garage.transform.parent.gameObject.SetActive (false);
		// The map is destroyed to stand for the scene change, so nothing from it survives into the
		// garage.
		Object.Destroy (garage.transform.parent.gameObject);
		Object.Destroy (car.gameObject);
		GarageScene scene = new GarageScene ();
		Engine.Frame ();
		scene.Garage.GoBack ();
		Assert.Equal ("Desert", Application.loadedLevelName);

		// A rebuilt map with the remembered garage puts the new car at that garage's spawn, facing
		// its way.
		BuildMap ();
		Engine.Frame ();
		car = VehicleManager.Vehicle.transform;
		Assert.True (car.position == new Vector3 (0, 0, -8));
		Assert.Equal (180f, car.eulerAngles.y, 3);
		// Placed once: the flag is cleared and the car is free again.
		car.position = new Vector3 (0, 0, 100);
		Engine.Frame ();
		Assert.True (car.position == new Vector3 (0, 0, 100));

		// Without a garage visit the back button loads the saved map.
		PlayerPrefs.SetString ("CurrentMap", "Highway");
		// After the remembered return is used, GoBack falls back to the CurrentMap preference.
		scene.Garage.GoBack ();
		Assert.Equal ("Highway", Application.loadedLevelName);
		scene.Garage.OpenPlayStore ();
		Assert.Equal (GlobalVariables.ProVersionLink, Application.lastOpenedURL);
	}

	[Fact]
	public void PanelsSwitchTheGarageUI ()
	{
		GarageScene scene = WithTuningPanel (1000);
		Garage garage = scene.Garage;
		Assert.True (garage.TuningPanel.activeSelf && !scene.GarageUI.activeSelf);
		Assert.Equal ("Tuning", garage.SceneLabel.text);
		// This upgrade costs 100 of the 1000 coins and adds 10 to car 0's top speed of 100.
		// Closing the panel refreshes the stats to 110.
		scene.Tuning.Upgrade (0);
		garage.CloseTuningPanel ();
		Assert.True (!garage.TuningPanel.activeSelf && scene.GarageUI.activeSelf);
		Assert.Equal ("Garage", garage.SceneLabel.text);
		Assert.Equal ("110", garage.VehicleStatsValues[0].text);

		// Options is a clone of the inactive prefab put under the canvas. It hides the garage UI,
		// the platform camera, the coins and the label.
		garage.OpenOptions ();
		Engine.Frame ();
		Options options = scene.Options;
		Assert.True (garage.OptionsBack.activeSelf);
		Func<bool> garageShown = () => scene.GarageUI.activeSelf && garage.PlatformCamera.activeSelf && garage.Coins.activeSelf && garage.SceneLabel.gameObject.activeSelf;
		Assert.False (garageShown ());
		garage.CloseOptions ();
		Engine.Frame ();
		// Unity's comparison makes a destroyed object false, so this shows that closing destroyed
		// the clone.
		Assert.False (options);
		Assert.False (garage.OptionsBack.activeSelf);
		Assert.True (garageShown ());
	}

	[Fact]
	public void TuningShowsLevelsAndPricesAndUpgrades ()
	{
		PlayerPrefsX.SetIntArray ("Tuning0", new[] { 2, 1, 0, 0, 0, 5, 0 });
		GarageScene scene = WithTuningPanel (700);
		Tuning tuning = scene.Tuning;
		// Each item shows its per-step gain, its level out of its maximum and a bar of level /
		// max, here 2 / 5 = 0.4.
		Assert.Equal ("+10", tuning.AddValueText[0].text);
		Assert.Equal ("Level 2 / Level 5", tuning.TopSpeedLvlText.text);
		Assert.Equal (0.4f, tuning.TopSpeedLvlBar.Value, 5);
		// The price is the base price times (level + 1): 100 x 3 = 300 for top speed, and 500 x 2
		// = 1000 for the second item. 1000 is more than the 700 coins, so that button is off.
		Assert.Equal ("300", tuning.TuningPricesText[0].text);
		Assert.True (tuning.BuyButtons[0].interactable);
		Assert.Equal ("Buy", Label (tuning.BuyButtons[0]));
		Assert.Equal ("1,000", tuning.TuningPricesText[1].text);
		Assert.False (tuning.BuyButtons[1].interactable);
		// Item 5 is at level 5, its maximum, so its button reads MaxLevel.
		Assert.Equal ("MaxLevel", Label (tuning.BuyButtons[5]));

		tuning.Upgrade (0);
		tuning.Upgrade (6);
		// 700 - 300 - 200 x (0 + 1) = 200 coins left, and both levels are saved.
		Assert.Equal (200, PlayerPrefs.GetInt ("Coins", 0));
		Assert.Equal (new[] { 3, 1, 0, 0, 0, 5, 1 }, PlayerPrefsX.GetIntArray ("Tuning0", 0, 7));
		// The nitro upgrade also saves the car's tank size. Here it is 3, at nitro level 1.
		Assert.Equal (2 + 1 * 1f, PlayerPrefs.GetFloat ("NitroTank0", 0));
		Engine.Frame ();
		Assert.Equal ("Level 1 / Level 5", tuning.NitroLvlText.text);

		// Opened again for the next owned car, it shows that car's steps.
		GlobalVariables.BoughtCars[1] = 1;
		// These are car 1's per-step gains. Reopening the panel on car 1 must show them in place
		// of car 0's.
		scene.Garage.RealVehicles[1].TopSpeedTuning = 9;
		scene.Garage.RealVehicles[1].NitroTankTuning = 0.75f;
		scene.Garage.CloseTuningPanel ();
		scene.Garage.VehicleAdd ();
		Engine.Frame ();
		scene.Garage.OpenTuningPanel ();
		Assert.Equal (new[] { "+9", "+" + 0.75f }, new[] { tuning.AddValueText[0].text, tuning.AddValueText[6].text });
	}

	[Fact]
	public void PaintingPreviewsBuysAndRestoresAColour ()
	{
		Color picked = Color.white;
		Paint paint = WithTuningPanel (1200).Paint;
		// Opening the paint panel hides the scroll view's image and the tuning list behind it.
		paint.OpenPaintUI ();
		paint.hsvPicker.onValueChanged.AddListener (c => picked = c);
		// The scroll view (Paint) hides the tuning list behind the paint panel.
		GameObject tuningList = paint.transform.GetChild (0).gameObject;
		Assert.False (paint.GetComponent<Image> ().enabled || tuningList.activeSelf);
		Assert.True (paint.PaintUIPanel.activeSelf);
		// Opening puts the cursor at the box's top right; the hue slider and a drag past the box's
		// right edge pick saturation 1 and value 0.5.
		HSVDragger cursor = paint.hsvPicker.dragger;
		// The box is 200 x 100, so its top right corner is (100, 50) from its centre.
		Assert.Equal (new Vector3 (100, 50, 0), cursor.transform.localPosition);
		paint.hsvPicker.hsvSlider.transform.GetChild (0).GetComponent<Slider> ().value = 1 / 3f;
		// The box spans x 200 to 400 on the screen, so x 450 clamps to the right edge (saturation
		// 1). y 400 is the centre height, which is value 0.5 from bottom 0 to top 1. Hue 1/3 then
		// gives (0, 0.5, 0).
		cursor.OnDrag (new PointerEventData { position = new Vector2 (450, 400) });
		Assert.Equal (new Vector3 (100, 0, 0), cursor.transform.localPosition);
		Engine.Frame ();
		Assert.True (picked == new Color (0, 0.5f, 0));
		paint.MetallicSlider.value = 0.9f;
		// Within a frame the preview shows the picked colour and metallic value on the chassis,
		// with glossiness 1.
		Engine.Frame ();
		Material chassis = ChassisOf (paint.garage);
		Assert.True (chassis.color == picked);
		Assert.Equal (0.9f, chassis.GetFloat ("_Metallic"));
		Assert.Equal (1f, chassis.GetFloat ("_Glossiness"));
		Assert.True (paint.BuyButton.interactable);
		Assert.Equal ("500", Label (paint.BuyButton));
		// Going back with an unbought preview only shows the warning and leaves the panel open.
		paint.Back ();
		Assert.True (paint.Warning.activeSelf);

		// 1200 - 500 = 700 coins, and the colour and metallic value are saved for car 0.
		paint.BuyPaint ();
		Assert.Equal (700, PlayerPrefs.GetInt ("Coins", 0));
		Assert.True (PlayerPrefsX.GetColor ("VehicleData_Paint0", Color.white) == picked);
		Assert.Equal (0.9f, PlayerPrefs.GetFloat ("VehicleData_Metallic0", 0));
		Engine.Frame ();
		// After buying, the shown colour is the owned one, so buying is off.
		Assert.False (paint.BuyButton.interactable);
		paint.Back ();
		Assert.False (paint.PaintUIPanel.activeSelf || paint.Warning.activeSelf);
		Assert.True (tuningList.activeSelf);

		// Too few coins for a new colour; closing puts the bought one back.
		paint.OpenPaintUI ();
		// Reopening shows a preview other than the bought colour. 400 coins are below the 500
		// price, so buying is off.
		GlobalVariables.Coins = 400;
		Engine.Frame ();
		Assert.True (chassis.color == Color.red);
		Assert.False (paint.BuyButton.interactable);
		// Closing without buying puts the bought green back on the chassis.
		paint.ClosePaintUI ();
		Assert.True (chassis.color == new Color (0, 0.5f, 0));
	}

	[Fact]
	public void OptionsCycleRelabelAndAreKeptForTheNextStart ()
	{
		// These preferences are saved before the start, so the options panel labels them, here in
		// German.
		PlayerPrefs.SetInt ("Language", 1);
		PlayerPrefs.SetFloat ("Volume", 0.4f);
		GarageScene scene = new GarageScene ();
		Engine.Frame ();
		scene.Garage.OpenOptions ();
		Engine.Frame ();
		Options options = scene.Options;
		Func<string> labels = () => string.Join (" ", options.LanguageButtonText.text, options.QualityButtonText.text, options.ResolutionButtonText.text,
			options.ControlModeButtonText.text, options.VolumeText.text, options.RenderDistanceText.text, options.CameraHeightText.text, options.CameraDistanceText.text);
		Assert.Equal ("Deutsch Gut Normal Neigung 0.40 300 3.5 10.0", labels ());

		// Each click steps its setting to the next value: English, the highest quality level (2),
		// 1920 wide and the other control mode.
		options.OnClickLanguage ();
		options.OnClickQuality ();
		options.OnClickResolution ();
		options.OnClickControlMode ();
		Assert.Equal (2, QualitySettings.GetQualityLevel ());
		Assert.Equal (1920, Screen.width);
		// Volume is shown with two decimals (0.756 as 0.76). Render distance is cut to a whole
		// number (420.7 as 420). Camera height and distance are shown with one decimal.
		options.VolumeSlider.value = 0.756f;
		options.OnVolumeChange ();
		options.RenderDistanceSlider.value = 420.7f;
		options.OnRenderDistanceChange ();
		options.CameraHeightSlider.value = 4.26f;
		options.OnCameraHeightChange ();
		options.CameraDistanceSlider.value = 12;
		options.OnCameraDistanceChange ();
		Assert.Equal ("English Perfect High Touch 0.76 420 4.3 12.0", labels ());
		// The defaults are 3.5 and 10, and those values, not the slider's, are what the later load
		// finds.
		options.SetDefaultCameraHeight ();
		options.SetDefaultCameraDistance ();
		Assert.Equal ("English Perfect High Touch 0.76 420 3.5 10.0", labels ());
		options.RotateCameraToggle.isOn = false;
		options.OnRotateCameraToggleChange ();
		options.DisplayFPSToggle.isOn = true;
		options.OnDisplayFPSToggleChange ();
		options.ShowNewFeaturesVote ();
		Assert.Contains ("newFeaturesVote", Application.lastOpenedURL);
		options.ReportABug ();
		Assert.Contains ("Bug Report", Application.lastOpenedURL);
		options.SuggestAFeature ();
		Assert.Contains ("Feature Suggestion", Application.lastOpenedURL);

		// The next start of the game loads them all again.
		QualitySettings.SetQualityLevel (0, true);
		Screen.SetResolution (1280, 720, true);
		GlobalVariables.Load ();
		Assert.Equal (2, QualitySettings.GetQualityLevel ());
		Assert.Equal (1080, Screen.height);
		// The toggles are kept as 0 or 1: rotate camera off, FPS display on.
		Assert.Equal (new[] { 0, 2, 2, 420, 0, 1, 1 }, new[] { Options.Language, Options.Quality, Options.Resolution,
			Options.RenderDistance, Options.RotateCamera, Options.DisplayFPS, Options.ControlMode });
		Assert.Equal (new[] { 0.756f, 3.5f, 10f }, new[] { Options.Volume, Options.CameraHeight, Options.CameraDistance });
	}

	[Fact]
	public void StoreAsksBillingAndAddsDeliveredCoinsOnce ()
	{
		GlobalVariables.Coins = 100;
		GarageScene scene = new GarageScene ();
		Engine.Frame ();
		// Starting the garage starts billing. A purchase only sends a request, and coins don't
		// change until a delivery arrives.
		Assert.True (AndroidPurchases.BillingStarted);
		scene.Store.BuyFromStore ("coins_5000");
		Engine.Frame ();
		Assert.Equal (new[] { "coins_5000" }, AndroidPurchases.Requests);
		Assert.Equal (100, GlobalVariables.Coins);
		// The delivered amount is added within two frames and saved: 100 + 5000 = 5100.
		AndroidPurchases.CoinsToAdd = 5000;
		Engine.Frames (2);
		Assert.Equal (5100, GlobalVariables.Coins);
		Assert.Equal (5100, PlayerPrefs.GetInt ("Coins", 0));

		StorePanel panel = scene.StorePanel;
		Action[] buttons = { panel.Tuning, panel.Accessories, panel.Store, panel.Packs };
		// Each tab shows its own list only and makes it the scroll view's content.
		for (int i = 0; i < 4; i++) {
			buttons[i] ();
			Assert.Equal (new[] { panel.StoreLists[i] }, Array.FindAll (panel.StoreLists, list => list.gameObject.activeSelf));
			Assert.Same (panel.StoreLists[i], panel.scrollRect.content);
		}
	}

	[Fact]
	public void GarageShowsAnAdAtStartUnlessOneIsBlocked ()
	{
		GarageScene scene = new GarageScene ();
		Engine.Frame ();
		// The first garage start shows one interstitial.
		Assert.Equal (1, Chartboost.InterstitialsShown (CBLocation.Default));
		scene.Ads.BlockNextAd ();
		// Blocking skips exactly one of the next two starts, so the total only reaches 2.
		for (int garageStart = 0; garageStart < 2; garageStart++) {
			new GameObject ("Ads").AddComponent<GarageAds> ();
			Engine.Frame ();
		}
		Assert.Equal (2, Chartboost.InterstitialsShown (CBLocation.Default));
	}
}
