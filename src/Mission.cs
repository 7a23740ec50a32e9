/*
 * Holds one mission's setup as a ScriptableObject asset that MissionManager reads. Most goals and
 * rewards pair a value with a lowercase bool that switches it on, such as finishTime with
 * FinishTime or reachPosition with ReachPositionVec. The IsBiggerThan flags choose between >= and
 * <= for the time checks.
 */
using UnityEngine;

public class Mission : ScriptableObject {

    public string MissionName;
    /// <summary>
    /// The DE variants are shown when Options.Language is 1; the plain fields are shown when it is
    /// 0.
    /// </summary>
    public string MissionNameDE;
    public string MissionDiscription;
    public string MissionDiscriptionDE;
    public GameObject ActionScript;

    /// <summary>
    /// ShowStartPanel colours stars only for the values 0, 1 and 2.
    /// </summary>
    public int Difficulty;
    public GameObject[] Props = new GameObject[0];

    public float CountdownTime;
    public bool countdown = false;

    public Vector3 StartPositionVec;
    public Quaternion StartPositionQuat;
    public bool startPosition;

    public float StartTime;
    public bool TimeCountDown;

    public float FinishTime;
    public bool finishTime;
    public bool FinishTimeIsBiggerThan;

    public Vector3 ReachPositionVec;
    public float ReachPositionRadius;
    public bool reachPosition;

    public int Laps = 1;
    public AIPath AIPath;
    public bool completePath;

    public float FailTime;
    public bool failTime;
    public bool FailTimeIsBiggerThan;

    public int FinishCoinReward;
    public bool finishCoinReward;
    public int FailCoinReward;
    public bool failCoinReward;
    public string CustomCoinReward;
    public bool customCoinReward;
    public bool CanRestart = true;

    public GameObject UIFinishPanel;
    /// <summary>
    /// Child indices into the instantiated finish panel; any value of -1 or lower skips that
    /// element.
    /// </summary>
    public int UIFinishTimeIndex = 1;
    public int UIFinishCoinRewardIndex = 2;
    public int UIFinishOkButtonIndex = 3;

    public GameObject UIFailPanel;
    public int UIFailTimeIndex = 1;
    public int UIFailCoinRewardIndex = 2;
    public int UIFailOkButtonIndex = 3;
    public int UIFailRestartButtonIndex = 4;

    public GameObject UIsMission;
    public int UITimeIndex = 0;

}
