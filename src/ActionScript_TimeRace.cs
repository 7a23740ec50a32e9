/*
 * Sets a time-race coin reward. SetFinishData scans RewardTimes in order and gives the Rewards
 * entry of the first threshold that missionTime meets or exceeds; if none is met, CoinReward is
 * left unchanged.
 */
using UnityEngine;

public class ActionScript_TimeRace : MonoBehaviour {

	private Mission mission;
	private MissionManager manager;
	public float[] RewardTimes = new float[4];
	public int[] Rewards = new int[4];

	public void SetMissionObject (Mission missionObj)
	{
		mission = missionObj;
	}

	public void SetMissionManager (MissionManager MissionManager)
	{
		manager = MissionManager;
	}

	public void SetFinishData ()
	{
		for(int i = 0; i < RewardTimes.Length; i++)
		{
			if(RewardTimes[i] <= manager.missionTime)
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
