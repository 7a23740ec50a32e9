using System.Linq;
using UnityEngine;

/// <summary>
/// The map scene (MapScene) with the rest of its missions, as its scene file holds them: one AI car
/// prefab per MissionManager.AIVehicles entry, the race path prefab (a loop of four AIPathObject
/// triggers), the race (mission 1, ActionScript_Race with three AI spawns) and the time trial
/// (mission 2, ActionScript_TimeRace, with a cone on the road), each with its start zone.
/// </summary>
public static class RaceScene
{
	public static AIPath Path;
	public static Mission Race, TimeTrial;
	public static ActionScript_Race RaceScript;
	public static StartMission RaceZone, TimeTrialZone;

	public static void Build ()
	{
		MapScene.Build ();
		Transform prefabs = MapScene.Prefabs.transform;
		MissionManager manager = MapScene.MissionManager;
		manager.AIVehicles = Enumerable.Range (0, 15).Select (i => BuildAICar ("AICar" + i, prefabs).gameObject).ToArray ();

		Path = MapScene.Child ("RacePath", prefabs).AddComponent<AIPath> ();
		foreach (Vector3 point in new[] { new Vector3 (100, 1, 60), new Vector3 (100, 1, 160), new Vector3 (160, 1, 160), new Vector3 (160, 1, 0) }) {
			GameObject trigger = MapScene.Child ("Point", Path.transform, point);
			trigger.AddComponent<Collider> ();
			trigger.AddComponent<AIPathObject> ();
		}
		// The editor numbers the points and fills PathObjects while the path is edited.
		Path.GetPathObjects ();

		RaceScript = MapScene.Child ("ActionScript_Race", prefabs).AddComponent<ActionScript_Race> ();
		RaceScript.AISpawns = MapScene.Child ("AISpawns", RaceScript.transform).transform;
		foreach (Vector3 spawn in new[] { new Vector3 (94, 0.5f, 0), new Vector3 (106, 0.5f, 0), new Vector3 (100, 0.5f, -8) })
			MapScene.Child ("Spawn", RaceScript.AISpawns, spawn);
		RaceScript.Rewards = new[] { 1000, 600, 300, 100 };
		Race = PathMission ("Street Race", "Beat the AI cars over two laps.", RaceScript);
		Race.Laps = 2;
		Race.Difficulty = 2;
		Race.UIFinishPanel = MapScene.Panel ("RaceFinishPanel", "Title", "BestLap", "Coins", "OkButton", "Position");
		Race.UIFinishTimeIndex = -1;
		Race.UIsMission = MapScene.Panel ("RaceUI", "Time", "PositionLabel", "Position", "LapLabel", "Lap");

		ActionScript_TimeRace timeTrialScript = MapScene.Child ("ActionScript_TimeRace", prefabs).AddComponent<ActionScript_TimeRace> ();
		timeTrialScript.RewardTimes = new[] { 24f, 16f, 10f, 0f };
		timeTrialScript.Rewards = new[] { 100, 300, 600, 1000 };
		TimeTrial = PathMission ("Time Trial", "One lap, as fast as you can.", timeTrialScript);
		TimeTrial.failTime = true;
		TimeTrial.FailTime = 30;
		TimeTrial.FailTimeIsBiggerThan = true;
		TimeTrial.FailCoinReward = 50;
		TimeTrial.UIFinishPanel = MapScene.CheckpointMission.UIFinishPanel;
		TimeTrial.UIFailPanel = MapScene.CheckpointMission.UIFailPanel;
		TimeTrial.UIsMission = MapScene.Panel ("TimeTrialUI", "Time");
		GameObject cone = MapScene.Child ("Cone", prefabs, new Vector3 (100, 0.5f, 30));
		cone.AddComponent<Collider> ();
		TimeTrial.Props = new[] { cone };

		manager.missions = new[] { MapScene.CheckpointMission, Race, TimeTrial };
		RaceZone = Zone (1, new Vector3 (40, 1, 15));
		TimeTrialZone = Zone (2, new Vector3 (-40, 1, 15));
	}

	/// <summary>
	/// An AI car prefab: the car body of MapScene tagged AIVehicle, with DrivingAI; its vehicle
	/// colliders are on layer 13, the layer the AI's sensors look for.
	/// </summary>
	public static DrivingAI BuildAICar (string name, Transform parent)
	{
		MapScene.CarParts parts = MapScene.BuildCarBody (name, "AIVehicle", parent);
		DrivingAI ai = parts.Root.AddComponent<DrivingAI> ();
		ai.leftWheel = parts.Wheels[0];
		ai.rightWheel = parts.Wheels[1];
		ai.BleftWheel = parts.Wheels[2];
		ai.BrightWheel = parts.Wheels[3];
		ai.leftWheelMD = parts.WheelModels[0];
		ai.rightWheelMD = parts.WheelModels[1];
		ai.BleftWheelMD = parts.WheelModels[2];
		ai.BrightWheelMD = parts.WheelModels[3];
		ai.centerOfMass = parts.CenterOfMass;
		ai.NitroParticles = parts.NitroParticles;
		ai.audioMixer = parts.Mixer;
		ai.maxTorque = 1500;
		ai.maxBrakeTorque = 3000;
		ai.MaxSpeed = 120;
		ai.GearBox = new float[] { 40, 70, 100, 130, 250 };
		foreach (string cube in new[] { "Cube2", "Cube22" })
			parts.Root.transform.FindChild (cube).gameObject.layer = 13;
		return ai;
	}

	// Along the race path from the start line, 3 s countdown, time counting up.
	static Mission PathMission (string name, string description, Component actionScript)
	{
		Mission mission = new Mission ();
		mission.MissionName = name;
		mission.MissionDiscription = description;
		mission.ActionScript = actionScript.gameObject;
		mission.countdown = true;
		mission.CountdownTime = 3;
		mission.startPosition = true;
		mission.StartPositionVec = new Vector3 (100, 0.5f, 0);
		mission.StartPositionQuat = Quaternion.identity;
		mission.completePath = true;
		mission.AIPath = Path;
		mission.finishCoinReward = true;
		mission.FinishCoinReward = 1000;
		return mission;
	}

	static StartMission Zone (int missionIndex, Vector3 position)
	{
		GameObject zone = MapScene.Child ("StartMission", MapScene.StartZones.transform, position);
		zone.AddComponent<Collider> ();
		StartMission start = zone.AddComponent<StartMission> ();
		start.missionManager = MapScene.MissionManager;
		start.MissionIndex = missionIndex;
		return start;
	}
}
