/*
 * A bare mission action script: it stores the mission and manager it is given, and its Start,
 * Update, countdown, finish and fail methods have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionScript_MASTER : MonoBehaviour {

	private Mission mission;
	private MissionManager manager;

	void Start ()
	{
	}
	
	void Update ()
	{
		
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
		
	}

	public void SetFinishData ()
	{
		
	}

	public void SetFailData ()
	{
		
	}
}
