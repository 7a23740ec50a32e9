/*
 * Builds the map with its missions, then drives them the way the player and AI cars would. It
 * sends OnTriggerEnter and OnTriggerExit to zones and path points, presses the start and panel
 * buttons, and runs frames. The checks read MissionManager's panels and texts,
 * GlobalVariables.Coins, and the left-wheel torques and steering of the AI cars. Every test first
 * calls Load, directly or through RaceFromGo, which sets the shared manager field. Panels are read
 * by fixed child index: 1, 2 and 4 for texts, 3 for OK and 4 for restart.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionTests : TestScene
{
	/// <summary>
	/// This is only set by Load, so the helpers that use it need Load to run first.
	/// </summary>
	MissionManager manager;

	// The map scene with its missions, started: the car stands at the spawn.
	void Load ()
	{
		RaceScene.Build ();
		// The first frame spawns the player's car at the spawn point.
		Engine.Frame ();
		manager = MapScene.MissionManager;
	}

	static Collider Car { get { return VehicleManager.driving.GetComponent<Collider> (); } }

	static void Enter (Component trigger, Collider car = null)
	{
		// With no collider given, the player's car enters. Passing an AI car's collider lets that
		// car pass triggers instead.
		trigger.SendMessage ("OnTriggerEnter", car ?? Car);
	}

	static string[] Texts (GameObject panel, params int[] indexes)
	{
		return indexes.Select (i => panel.transform.GetChild (i).GetComponent<Text> ().text).ToArray ();
	}

	static float[] Pedals (DrivingAI ai)
	{
		// The motor torque acts as the throttle and the brake torque as the brake. Together they
		// show whether an AI car drives or brakes.
		return new[] { ai.leftWheel.motorTorque, ai.leftWheel.brakeTorque };
	}

	static void Click (GameObject panel, int index)
	{
		panel.transform.GetChild (index).GetComponent<Button> ().onClick.Invoke ();
	}

	// Drives into the zone and taps Start; frames runs the countdown that far (201: text hidden).
	void Start (StartMission zone, int frames = 201)
	{
		// The start button starts only the zone the car is currently in, so the zone must be
		// entered first.
		Enter (zone);
		MapScene.StartButton.onClick.Invoke ();
		Engine.Frames (frames);
	}

	// The triggers of the mission's path copy, in path order.
	AIPathObject[] Points { get { return manager.GetComponentsInChildren<AIPathObject> (); } }

	void Lap (Collider car = null)
	{
		// A lap enters every point of the mission's path copy once, in order.
		foreach (AIPathObject point in Points) Enter (point, car);
	}

	// The AI cars the race spawned, found where they stand at its spawn points.
	static DrivingAI[] AICars ()
	{
		Transform spawns = RaceScene.RaceScript.AISpawns;
		// A 0.1-radius check at each spawn must find exactly one AI car. This only holds right
		// after the spawn, before the cars move, and the result follows spawn order.
		return Enumerable.Range (0, spawns.childCount).Select (i => Physics.OverlapSphere (spawns.GetChild (i).position, 0.1f)
			.Select (c => c.GetComponent<DrivingAI> ()).Single (ai => ai)).ToArray ();
	}

	string[] StartPanel ()
	{
		return new[] { manager.UIStartMissionName.text, manager.UIStartMissionDiscription.text, manager.UIStartMissionReward.text };
	}

	[Fact]
	public void StartZoneShowsItsMissionAndStartsOnlyTheZoneTheCarIsIn ()
	{
		Load ();
		Enter (RaceScene.RaceZone);
		Assert.Equal (new[] { "Street Race", "Beat the AI cars over two laps.", $"{1000:n0} Coins" }, StartPanel ());
		// The stars are coloured by difficulty: the race shows all three red, and the checkpoint
		// mission shows two yellow and one white.
		Assert.Equal (new[] { Color.red, Color.red, Color.red }, manager.UIStartDifficultyStars.Select (s => s.color));
		RaceScene.RaceZone.SendMessage ("OnTriggerExit", Car);
		Assert.False (manager.UIStartPanel.activeSelf);

		Options.Language = 1;
		Engine.Frame ();
		// A language change relabels the zone's floating text on the next frame.
		Assert.Equal ("Checkpoint-Jagd", MapScene.StartZone.textMesh.text);
		Enter (MapScene.StartZone);
		Assert.True (manager.UIStartPanel.activeSelf);
		Assert.Equal (new[] { "Checkpoint-Jagd", "Erreiche jeden Checkpoint, bevor die Zeit abläuft.", "up to 1,500 Coins" }, StartPanel ());
		Assert.Equal (new[] { Color.yellow, Color.yellow, Color.white }, manager.UIStartDifficultyStars.Select (s => s.color));
		// The race zone was left, so the start button starts only the checkpoint mission and
		// closes the panel.
		MapScene.StartButton.onClick.Invoke ();
		Assert.Same (MapScene.CheckpointMission, manager.currentMission);
		Assert.False (manager.UIStartPanel.activeSelf);
	}

	[Fact]
	public void NoStartPanelWhilePausedNoRewardTextWithoutRewardAndTheLiteZone ()
	{
		Load ();
		// While paused, entering a zone shows no start panel.
		MapScene.IngameUI.Pause ();
		Enter (RaceScene.RaceZone);
		Assert.False (manager.UIStartPanel.activeSelf);
		MapScene.IngameUI.Resume ();
		RaceScene.Race.finishCoinReward = false;
		Enter (RaceScene.RaceZone);
		// A mission without a finish reward shows an empty reward text.
		Assert.Equal ("", manager.UIStartMissionReward.text);

		GameObject panel = new GameObject ("LitePanel");
		panel.SetActive (false);
		StartMissionLite lite = new GameObject ("StartMissionLite").AddComponent<StartMissionLite> ();
		lite.Panel = panel;
		lite.ingameUI = MapScene.IngameUI;
		// The lite zone just toggles its panel on enter and exit, and it too does nothing while
		// paused.
		Enter (lite);
		Assert.True (panel.activeSelf);
		lite.SendMessage ("OnTriggerExit", Car);
		Assert.False (panel.activeSelf);
		MapScene.IngameUI.Pause ();
		Enter (lite);
		Assert.False (panel.activeSelf);
	}

	[Fact]
	public void MissionCountsDownHoldsTheCarAndFinishesAfterItsLap ()
	{
		Load ();
		Driving car = VehicleManager.driving;
		Start (RaceScene.TimeTrialZone, 0);
		// While a mission runs, its start zone is hidden. The car is moved to the mission's start,
		// 30 in front of the first path point.
		Assert.False (MapScene.StartZone.gameObject.activeInHierarchy);
		Assert.True (car.transform.position == new Vector3 (100, 0.5f, 0));
		Assert.True (manager.transform.GetChild (0).GetChild (0).position == new Vector3 (100, 0.5f, 30));
		List<string> shown = new List<string> ();
		for (int i = 0; i < 201; i++) {
			Engine.Frame ();
			// The car is held during the countdown, released at Go!, and the text is hidden
			// afterwards.
			string text = manager.countdownText.gameObject.activeSelf ? manager.countdownText.text + (car.active ? "" : " held") : "hidden";
			if (shown.LastOrDefault () != text) shown.Add (text);
		}
		Assert.Equal (new[] { "3 held", "2 held", "1 held", "Go!", "hidden" }, shown);
		Assert.Equal (new[] { $"{0.98:n2}" }, Texts (manager.missionUIs, 0));

		// Out of order a point counts for nothing; in order a lap ends the mission at 20 s.
		Enter (Points[1]);
		Assert.Equal (0, car.currentPathObject);
		Engine.Frames (950);
		Lap ();
		GameObject panel = manager.FinishPanel;
		// After 950 more frames, a full lap finishes at 20 s and pays 300 coins. The car and the
		// game UI stay off until OK.
		Assert.Equal (new[] { $"Time: {20:n2} sec", $"+{300:n0} Coins" }, Texts (panel, 1, 2));
		Assert.Equal (300, GlobalVariables.Coins);
		Assert.False (car.active || MapScene.IngameUI.GameUI.activeSelf);
		// OK unpauses (the example's drive shows the clean-up after a finish).
		Click (panel, 3);
		Engine.Frame ();
		Assert.True (car.active && MapScene.IngameUI.GameUI.activeSelf);
	}

	[Fact]
	public void FailPanelRestartsWhenAllowedAndCancelEndsTheMission ()
	{
		Load ();
		// At 30 s the mission fails and still pays 50 coins.
		Start (RaceScene.TimeTrialZone, 1701);
		GameObject panel = manager.FailPanel;
		Assert.Equal (new[] { $"Time: {30:n2} sec", $"+{50:n0} Coins" }, Texts (panel, 1, 2));
		Assert.Equal (50, GlobalVariables.Coins);
		// Restart destroys the panel, starts the countdown at 3 and leaves a single copy of the
		// mission's timing action, so the old copy is removed.
		Click (panel, 4);
		Engine.Frame ();
		Assert.False (panel);
		Assert.Equal ("3", manager.countdownText.text);
		Assert.Single (manager.GetComponentsInChildren<ActionScript_TimeRace> ());

		// Cancelling releases the car, removes every copy under the manager and shows the zone
		// again.
		manager.CancelMission ();
		Engine.Frame ();
		Assert.False (manager.missionActive || manager.countdownText.gameObject.activeSelf);
		Assert.True (VehicleManager.driving.active);
		Assert.Equal (0, manager.transform.childCount);
		Assert.True (RaceScene.TimeTrialZone.gameObject.activeInHierarchy);

		// With restarting disallowed and a 1 s fail time, the fail panel appears with its restart
		// button hidden.
		RaceScene.TimeTrial.CanRestart = false;
		RaceScene.TimeTrial.FailTime = 1;
		Start (RaceScene.TimeTrialZone, 260);
		Assert.False (manager.FailPanel.transform.GetChild (4).gameObject.activeSelf);
	}

	[Fact]
	public void MissionWithoutCountdownTimesAtOnceAndFinishesAtItsPositionOrTime ()
	{
		Load ();
		Mission mission = RaceScene.TimeTrial;
		// Without a countdown the car is free at once, and 50 frames add up to a mission time of 1
		// s.
		mission.countdown = false;
		mission.reachPosition = true;
		mission.ReachPositionVec = new Vector3 (100, 0.5f, 200);
		mission.ReachPositionRadius = 5;
		Start (RaceScene.TimeTrialZone, 50);
		Assert.True (VehicleManager.driving.active);
		Assert.Equal (1, manager.missionTime, 3);
		// (103, 197) is sqrt(9 + 9), about 4.24, from the target, which is inside radius 5. So the
		// mission finishes on that frame.
		VehicleManager.Vehicle.transform.position = new Vector3 (103, 0.5f, 197);
		Engine.Frame ();
		Assert.True (manager.FinishPanel);

		Click (manager.FinishPanel, 3);
		mission.reachPosition = false;
		mission.finishTime = true;
		// With the time condition set to bigger than 2 s, the mission finishes just past 2 s,
		// within 102 frames.
		mission.FinishTime = 2;
		mission.FinishTimeIsBiggerThan = true;
		Start (RaceScene.TimeTrialZone, 102);
		Assert.True (manager.FinishPanel);
		Assert.InRange (manager.missionTime, 2, 2.02f);
	}

	[Fact]
	public void RaceSpawnsHeldAICarsAndPaysThePlayersPosition ()
	{
		GlobalVariables.CurrentCar = 5;
		Load ();
		Start (RaceScene.RaceZone, 1);
		DrivingAI[] ais = AICars ();
		// With car 5 as the player's car, the race spawns the AI cars 4, 5 and 6.
		Assert.All (ais, ai => Assert.Contains (ai.name, new[] { "AICar4(Clone)", "AICar5(Clone)", "AICar6(Clone)" }));
		Engine.Frames (149);
		// Held by full brakes through the countdown, the AI cars are released at Go.
		Assert.All (ais, ai => Assert.Equal (200000, ai.leftWheel.brakeTorque));
		Engine.Frames (51);
		Assert.All (ais, ai => Assert.True (ai.active));
		GameObject ui = manager.missionUIs;
		// The race UI shows the position at child 2 and the lap at child 4.
		Assert.Equal (new[] { "1.", "1/2" }, Texts (ui, 2, 4));

		// The first AI car is a lap and a point ahead when the player ends lap 2 in 4 s after a 6 s lap.
		Collider first = ais[0].GetComponent<Collider> ();
		Lap (first);
		Lap (first);
		Enter (Points[0], first);
		// 250 frames make the player's first lap 6 s counted from Go. 200 more frames make the
		// second lap 4 s, the best lap.
		Engine.Frames (250);
		Lap ();
		Engine.Frame ();
		Assert.Equal (new[] { "2.", "2/2" }, Texts (ui, 2, 4));
		Engine.Frames (200);
		Lap ();
		GameObject panel = manager.FinishPanel;
		// Second place pays 600 coins, and the panel shows the best lap and the position.
		Assert.Equal (new[] { $"Best Lap: {4:n2} sec", $"+{600:n0} Coins", "Position: 2." }, Texts (panel, 1, 2, 4));
		Engine.Frames (2);
		// The AI cars are destroyed two frames after the finish.
		Assert.All (ais, ai => Assert.False (ai));
	}

	// The race's AI cars when the countdown has just said Go, before a still one resets itself.
	DrivingAI[] RaceFromGo ()
	{
		Load ();
		Start (RaceScene.RaceZone, 1);
		DrivingAI[] ais = AICars ();
		// 151 frames run the countdown to Go, after the spawn check above has found the cars.
		Engine.Frames (151);
		return ais;
	}

	[Fact]
	public void RacePositionGoesByLapThenPointThenDistance ()
	{
		DrivingAI[] ais = RaceFromGo ();
		System.Func<string> position = () => { Engine.Frame (); return Texts (manager.missionUIs, 2)[0]; };
		// Behind every car and with no points passed, the player is 4th of 4.
		VehicleManager.Vehicle.transform.position = new Vector3 (100, 0.5f, -20);
		Assert.Equal ("4.", position ());
		// One point passed puts the player first: points outrank distance.
		Enter (Points[0]);
		Assert.Equal ("1.", position ());
		// An AI car with two points passes the player. Another AI car's full lap puts it ahead as
		// well, since laps outrank points.
		Enter (Points[0], ais[0].GetComponent<Collider> ());
		Enter (Points[1], ais[0].GetComponent<Collider> ());
		Assert.Equal ("2.", position ());
		Lap (ais[1].GetComponent<Collider> ());
		Assert.Equal ("3.", position ());
	}

	[Fact]
	public void AICarSteersToItsPointAndCountsLapsFromThePathTriggers ()
	{
		DrivingAI ai = RaceFromGo ()[0];
		Collider body = ai.GetComponent<Collider> ();
		Engine.Frame ();
		// Point 0 lies 60 ahead and 6 to the right.
		Assert.Equal (35 * 6 / (float)System.Math.Sqrt (3636), ai.leftWheel.steerAngle, 3);
		Assert.Equal (new[] { 1500f, 0f }, Pedals (ai));

		ai.transform.position = new Vector3 (100, 0.5f, 60);
		Enter (Points[0], body);
		Engine.Frame ();
		// From point 0 the next point lies straight ahead, so the steer angle is 0.
		Assert.Equal (0, ai.leftWheel.steerAngle, 3);
		// Entering point 3 out of order leaves the next point at 1. Points 1 to 3 then complete a
		// lap and reset the next point to 0.
		Enter (Points[3], body);
		Assert.Equal (1, ai.currentPathObject);
		foreach (int point in new[] { 1, 2, 3 }) Enter (Points[point], body);
		Assert.Equal (new[] { 1, 0 }, new[] { ai.Laps, ai.currentPathObject });
	}

	[Fact]
	public void AIBrakesForACarAheadNotForARigidbodyAndSteersAwayFromSideObstacles ()
	{
		DrivingAI[] ais = RaceFromGo ();
		DrivingAI ai = ais[0], other = ais[1];
		Rigidbody body = ai.GetComponent<Rigidbody> ();
		body.velocity = new Vector3 (0, 0, 10);
		// A car 7.5 ahead while moving at 10 makes the AI brake at 3000 with no throttle.
		other.transform.position = ai.transform.position + new Vector3 (0, 0, 7.5f);
		Engine.Frame ();
		Assert.Equal (new[] { 0f, 3000f }, Pedals (ai));

		GameObject crate = new GameObject ("Crate");
		// A crate tagged Rigidbody on layer 13 ahead doesn't make it brake.
		crate.tag = "Rigidbody";
		crate.layer = 13;
		crate.AddComponent<Collider> ();
		crate.transform.position = ai.transform.position + new Vector3 (0, 1.5f, 6.5f);
		// A car at the right side makes it steer -17.5. At the left it steers +17.5.
		other.transform.position = ai.transform.position + new Vector3 (3, 0, 2.5f);
		Engine.Frame ();
		Assert.Equal (new[] { 1500f, 0f }, Pedals (ai));
		Assert.Equal (-17.5f, ai.leftWheel.steerAngle);
		other.transform.position = ai.transform.position + new Vector3 (-3, 0, 2.5f);
		Engine.Frame ();
		Assert.Equal (17.5f, ai.leftWheel.steerAngle);
	}

	[Fact]
	public void AISlowsToBrakePointSpeedAndUsesNitroWhileItsTankLasts ()
	{
		DrivingAI ai = RaceFromGo ()[0];
		AIPathObject brakePoint = RaceScene.Path.PathObjects[0].GetComponent<AIPathObject> ();
		brakePoint.Brake = true;
		brakePoint.kmh = 30;
		RaceScene.Path.PathObjects[1].GetComponent<AIPathObject> ().CanUseNitro = true;
		Rigidbody body = ai.GetComponent<Rigidbody> ();
		// With braking at point 0 down to 30 km/h, the AI brakes at a speed of 25 and drives on at
		// 16.
		body.velocity = new Vector3 (0, 0, 25);
		Engine.Frames (2);
		Assert.Equal (new[] { 0f, 3000f }, Pedals (ai));
		body.velocity = new Vector3 (0, 0, 16);
		Engine.Frames (2);
		Assert.Equal (new[] { 1500f, 0f }, Pedals (ai));

		Enter (Points[0], ai.GetComponent<Collider> ());
		Engine.Frame ();
		// Reaching point 0 makes the next point one that allows nitro. This adds 40000 to the 1500
		// throttle and shows the particles until the tank runs out within 101 frames.
		Assert.Equal (41500, ai.leftWheel.motorTorque);
		Assert.True (ai.NitroParticles[0].activeSelf);
		Engine.Frames (101);
		Assert.Equal (1500, ai.leftWheel.motorTorque);
		Assert.False (ai.NitroParticles[0].activeSelf);
	}

	[Fact]
	public void StillAICarResetsToThePreviousPointGhostedUntilNoVehicleIsNear ()
	{
		DrivingAI[] ais = RaceFromGo ();
		DrivingAI ai = ais[0];
		// Moving the player away keeps the reset spot free of vehicles.
		VehicleManager.Vehicle.transform.position = new Vector3 (160, 0.5f, 3);
		// Moving in between clears the still time.
		Engine.Frames (30);
		foreach (DrivingAI car in ais) car.GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, 5);
		Engine.Frame ();
		foreach (DrivingAI car in ais) car.GetComponent<Rigidbody> ().velocity = Vector3.zero;
		ai.transform.position = new Vector3 (94, 0.5f, 0);
		// An AI car that is still for 50 frames is reset to its previous point at (160, 1, 0),
		// turned to 315 degrees.
		Engine.Frames (49);
		Assert.True (ai.transform.position == new Vector3 (94, 0.5f, 0));
		Engine.Frames (2);
		Assert.True (ai.transform.position == new Vector3 (160, 1, 0));
		Assert.Equal (315, ai.transform.eulerAngles.y, 3);
		Engine.Frames (10);
		GameObject bumper = ai.transform.FindChild ("Cube2").gameObject;
		MeshRenderer chassis = ai.leftWheelMD.parent.FindChild ("Chassis").GetComponent<MeshRenderer> ();
		// Ten frames later it is ghosted: the bumper is hidden and the chassis alpha is 0.4, while
		// the player is near the reset spot.
		Assert.False (bumper.activeSelf);
		Assert.Equal (0.4f, chassis.material.color.a);

		// Once no vehicle is near, within 5 frames it is solid again: the bumper is shown and the
		// alpha is 1.
		VehicleManager.Vehicle.transform.position = new Vector3 (100, 0.5f, 0);
		Engine.Frames (5);
		Assert.True (bumper.activeSelf);
		Assert.Equal (1, chassis.material.color.a);
	}
}
