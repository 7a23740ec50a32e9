/*
 * Runs a checkpoint mission. At start it copies every child of a prefab under this object as a
 * checkpoint. Each reach hides the current checkpoint, shows the next one, adds bonus time and
 * plays a UI animation. SetMissionManager must run before any checkpoint is reached, because the
 * manager and UI fields come from it. Reaching the last checkpoint finishes the mission, and
 * SetFinishData then sets the coin reward from missionTime.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ActionScript_Checkpoints : MonoBehaviour {

	private Mission mission;
	private MissionManager manager;
	public GameObject PrefabCheckpoints;
	public int UICheckpointNumberIndex;
	public int UICheckpointAddTimeIndex;
	public int[] Rewards = new int[4];
	public float[] RewardTimes = new float[4];
	private List<GameObject> Checkpoints = new List<GameObject>();
	private int currentCheckpoint;

	private Text checkpointNumber;
	private Text checkpointAddTime;
	private Animation checkpointAddTimeAnim;

	void Start ()
	{
		Checkpoints = new List<GameObject> (PrefabCheckpoints.transform.childCount);

		for(int i = 0; i < PrefabCheckpoints.transform.childCount; i++)
		{
			// Each copy is placed at the prefab child's world position and rotation and then
			// parented here. From then on, only ReachedCheckpoint changes which copies are active.
			GameObject CheckPoint = Instantiate (PrefabCheckpoints.transform.GetChild (i).gameObject, PrefabCheckpoints.transform.GetChild (i).position, PrefabCheckpoints.transform.GetChild (i).rotation) as GameObject;
			Checkpoints.Add (CheckPoint);
			CheckPoint.transform.SetParent (transform);
		}
	}

	void Update ()
	{
		if(checkpointNumber != null)
		{
			// currentCheckpoint starts at 0 and counts reaches, so after two reaches out of five
			// checkpoints the text reads 2/5.
			checkpointNumber.text = currentCheckpoint.ToString () + "/" + PrefabCheckpoints.transform.childCount.ToString();
		}
	}

	public void ReachedCheckpoint (float AddTime)
	{
		// With five checkpoints the indices run 0 to 4. Reaches at indices 0 to 3 move on to the
		// next checkpoint, and a reach at index 4 finishes the mission.
		if(currentCheckpoint < Checkpoints.Count - 1)
		{
			Checkpoints [currentCheckpoint].SetActive (false);
		
			currentCheckpoint++;
			Checkpoints [currentCheckpoint].SetActive (true);
			manager.missionTime += AddTime;
			// The n1 format gives one decimal, so an AddTime of 5 shows as +5.0.
			checkpointAddTime.text = "+" + AddTime.ToString ("n1");
			checkpointAddTimeAnim.Play ("CheckpointAddTime");
		}else{
			manager.FinishMission ();
		}
	}

	public void SetMissionObject (Mission missionObj)
	{
		mission = missionObj;
	}

	public void SetMissionManager (MissionManager MissionManager)
	{
		manager = MissionManager;
		// The two index fields pick children of the manager's mission UI. The add-time child must
		// carry both a Text and an Animation that has a CheckpointAddTime clip.
		checkpointNumber = manager.missionUIs.transform.GetChild (UICheckpointNumberIndex).GetComponent<Text> ();

		checkpointAddTime = manager.missionUIs.transform.GetChild (UICheckpointAddTimeIndex).GetComponent<Text> ();
		checkpointAddTimeAnim = manager.missionUIs.transform.GetChild (UICheckpointAddTimeIndex).GetComponent<Animation>();
	}

	public void SetFinishData ()
	{
		for(int i = 0; i < RewardTimes.Length; i++)
		{
			// The first threshold in array order that missionTime meets or exceeds sets the
			// reward. With thresholds 30, 20, 10 and 0, a time of 25 gives Rewards[1]. If no
			// threshold is met, CoinReward is left unchanged.
			if(manager.missionTime >= RewardTimes [i])
			{
				manager.CoinReward = Rewards [i];
				break;
			}
		}
	}

	public void SetFailData ()
	{
		
	}
}
