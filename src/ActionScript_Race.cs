/*
 * Runs a race against AI cars. At start it spawns one AI vehicle at each child of AISpawns and
 * sets each one on the mission path. Each frame it records lap times and shows the player's
 * position and lap. SetMissionObject and SetMissionManager must run before Start, because Start
 * reads both of them. FinishedCountdown releases the AI cars, and SetFinishData turns the final
 * position into a coin reward and best-lap text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

public class ActionScript_Race : MonoBehaviour {

	public Transform AISpawns;
	public int[] Rewards = new int[4];
	private float[] LapTimes;
	private int LastLaps;
	private Text PositionText, LapText;
	private List<DrivingAI> AIVehicles;
	private Mission mission;
	private MissionManager manager;

	void Start ()
	{
		PositionText = manager.missionUIs.transform.GetChild (2).GetComponent<Text> ();
		LapText = manager.missionUIs.transform.GetChild (4).GetComponent<Text> ();
		LapTimes = new float[mission.Laps];

		AIVehicles = new List<DrivingAI> ();

		for(int i = 0; i < AISpawns.transform.childCount; i++)
		{
			// Random.Range with integers excludes its upper bound, so the AI car index falls near
			// the player's car index. CurrentCar 0 gives 0 or 1. CurrentCar 5 with VehiclesLength
			// 10 gives 4, 5 or 6. CurrentCar 9 with VehiclesLength 10 gives 8 or 9.
			GameObject aiVehicle = Instantiate (manager.AIVehicles[Random.Range(GlobalVariables.CurrentCar == 0 ? 0 : GlobalVariables.CurrentCar - 1, GlobalVariables.CurrentCar > VehicleManager.VehiclesLength - 2 ? VehicleManager.VehiclesLength : GlobalVariables.CurrentCar + 2)], AISpawns.transform.GetChild(i).position, AISpawns.transform.GetChild(i).rotation) as GameObject;
			aiVehicle.GetComponent<DrivingAI> ().SetAIPath (mission.AIPath);
			AIVehicles.Add (aiVehicle.GetComponent<DrivingAI> ());

			// When the mission opens with a countdown, the AI cars start inactive until
			// FinishedCountdown turns them on.
			if(mission.countdown)
			{
				AIVehicles [i].active = false;
			}
		}
	}
	
	void Update ()
	{
		UpdateLapTimes ();

		PositionText.text = GetCurrentPosition () + ".";
		LapText.text = (VehicleManager.driving.Laps + 1) + "/" + mission.Laps;
	}

	void OnDestroy ()
	{
		for(int i = 0; i < AIVehicles.Count; i++)
		{
			// Unity's implicit bool check skips any car that has already been destroyed.
			if(AIVehicles[i])
			{
				Destroy (AIVehicles [i].gameObject);
			}
		}
	}

	public void SetMissionObject (Mission missionObj)
	{
		mission = missionObj;
	}

	public void SetMissionManager (MissionManager MissionManager)
	{
		manager = MissionManager;
	}

	public void FinishedCountdown ()
	{
		for(int i = 0; i < AIVehicles.Count; i++)
		{
			AIVehicles [i].active = true;
		}
	}

	public void SetFinishData ()
	{
		int CurrentPos = GetCurrentPosition ();

		// Places 1 to 3 take Rewards[0] to Rewards[2], and every lower place takes Rewards[3].
		if(CurrentPos > 3)
		{
			manager.CoinReward = Rewards [3];
		}else{
			manager.CoinReward = Rewards [CurrentPos - 1];
		}

		UpdateLapTimes ();

		// Language 0 gives the English label and any other value gives the German one.
		manager.FinishPanel.transform.GetChild (1).GetComponent<Text> ().text = (Options.Language == 0 ? "Best Lap: " : "Beste Runde: ") + LapTimes.Min ().ToString ("n2") + " sec";
		manager.FinishPanel.transform.GetChild (4).GetComponent<Text> ().text = "Position: " + CurrentPos.ToString() + ".";
	}

	public void SetFailData ()
	{
		
	}

	public int GetCurrentPosition ()
	{
		// Counts from first place, adding one for each AI car ahead. With one AI car a lap ahead
		// and another on the same lap but aiming at a lower path point, the player is 2nd.
		int CurrentPos = 1;

		for(int i = 0; i < AIVehicles.Count; i++)
		{
			if(VehicleManager.driving.Laps == AIVehicles[i].Laps)
			{
				if(VehicleManager.driving.currentPathObject == AIVehicles[i].currentPathObject)
				{
					// On the same lap and heading for the same point, the car farther from that
					// point is behind.
					if(Vector3.Distance (VehicleManager.Vehicle.transform.position, mission.AIPath.PathObjects [VehicleManager.driving.currentPathObject].position) > Vector3.Distance (AIVehicles[i].transform.position, mission.AIPath.PathObjects [AIVehicles[i].currentPathObject].position))
					{
						CurrentPos++;
					}
				}else{
					// On the same lap, a higher path point index counts as farther along.
					if(VehicleManager.driving.currentPathObject < AIVehicles[i].currentPathObject)
					{
						CurrentPos++;
					}
				}
			}else{
				if(VehicleManager.driving.Laps < AIVehicles[i].Laps)
				{
					CurrentPos++;
				}
			}
		}

		return CurrentPos;
	}

	public void UpdateLapTimes ()
	{
		// When the player's lap count changes, the finished lap's time goes into LapTimes at the
		// old lap index and the timer restarts. So when Laps goes from 0 to 1, LapTimes[0]
		// receives the first lap's time.
		if(LastLaps != VehicleManager.driving.Laps)
		{
			LapTimes [LastLaps] = manager.missionTime;
			manager.missionTime = 0;
		}
		LastLaps = VehicleManager.driving.Laps;
	}
}
