using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's start: the host's part of the Unity player. It builds the map scene, plays one drive
/// through it and saves the game as quitting would.
/// </summary>
public static class Program
{
	public static int Main ()
	{
		MapScene.Build ();
		Drive (Console.WriteLine);
		PlayerPrefs.Save ();
		return 0;
	}

	/// <summary>
	/// The player drives into the start zone, taps Start, holds the gas through the countdown and
	/// the checkpoints to the finish and taps OK; show gets each thing the game shows on the way.
	/// Between frames the host plays the physics engine: the car's speed and wheel rpm, and the
	/// trigger messages of the start zones and checkpoints the car's body crosses.
	/// </summary>
	public static void Drive (Action<string> show)
	{
		MissionManager missions = MapScene.MissionManager;
		List<Collider> inside = new List<Collider> ();

		void Frame ()
		{
			Engine.Frame ();
			Driving car = VehicleManager.driving;
			Rigidbody body = car.GetComponent<Rigidbody> ();
			// Speed grows while the gas is held and the brakes are off; brake torque slows it, and
			// the hold of a locked car stops it at once.
			float speed = body.velocity.magnitude, brake = car.leftWheel.brakeTorque;
			speed = Driving.Gas && brake == 0 ? speed + 8 * Time.deltaTime : Math.Max (0, speed - brake / 200 * Time.deltaTime);
			body.velocity = car.transform.forward * speed;
			foreach (WheelCollider wheel in car.GetComponentsInChildren<WheelCollider> ())
				wheel.rpm = speed * 60 / (2 * Mathf.PI * wheel.radius);

			inside.RemoveAll (trigger => !trigger || !trigger.gameObject.activeInHierarchy);
			Collider carBody = car.GetComponent<Collider> ();
			foreach (Collider trigger in MapScene.StartZones.GetComponentsInChildren<Collider> ().Concat (missions.GetComponentsInChildren<Collider> ())) {
				Vector3 p = trigger.transform.InverseTransformPoint (car.transform.position);
				bool within = Math.Abs (p.x) <= 0.5f && Math.Abs (p.y) <= 0.5f && Math.Abs (p.z) <= 0.5f;
				if (within && !inside.Contains (trigger)) {
					inside.Add (trigger);
					trigger.SendMessage ("OnTriggerEnter", carBody, SendMessageOptions.DontRequireReceiver);
				} else if (!within && inside.Remove (trigger))
					trigger.SendMessage ("OnTriggerExit", carBody, SendMessageOptions.DontRequireReceiver);
			}
		}
		// Runs frames until done, at most a minute.
		void Until (Func<bool> done)
		{
			for (int i = 0; i < 3000; i++) {
				Frame ();
				if (done ()) return;
			}
		}
		string Child (GameObject panel, int index)
		{
			return panel.transform.GetChild (index).GetComponent<Text> ().text;
		}

		Frame ();
		show ("Coins: " + MapScene.CoinsText.text);

		Driving.Gas = true;
		Until (() => missions.UIStartPanel.activeSelf);
		show ("Start panel: " + missions.UIStartMissionName.text + " | " + missions.UIStartMissionDiscription.text + " | " + missions.UIStartMissionReward.text);

		MapScene.StartButton.onClick.Invoke ();
		Mission mission = missions.currentMission;
		string countdown = null, checkpoint = null;
		Until (() => {
			if (missions.countdownText.gameObject.activeSelf && missions.countdownText.text != countdown)
				show ("Countdown: " + (countdown = missions.countdownText.text));
			if (missions.missionUIs && Child (missions.missionUIs, MapScene.CheckpointsScript.UICheckpointNumberIndex) != checkpoint) {
				checkpoint = Child (missions.missionUIs, MapScene.CheckpointsScript.UICheckpointNumberIndex);
				string added = Child (missions.missionUIs, MapScene.CheckpointsScript.UICheckpointAddTimeIndex);
				show ("Checkpoints: " + checkpoint + "  Time: " + Child (missions.missionUIs, mission.UITimeIndex) + (added == "" ? "" : "  " + added));
			}
			return missions.FinishPanel || missions.FailPanel;
		});
		Driving.Gas = false;
		if (!missions.FinishPanel) {
			show ("The mission was not finished.");
			return;
		}
		show ("Finish panel: " + Child (missions.FinishPanel, mission.UIFinishTimeIndex) + " | " + Child (missions.FinishPanel, mission.UIFinishCoinRewardIndex));

		missions.FinishPanel.transform.GetChild (mission.UIFinishOkButtonIndex).GetComponent<Button> ().onClick.Invoke ();
		Frame ();
		show ("Coins: " + MapScene.CoinsText.text);
	}
}
