/*
 * Asks every direct child to run StartNewMission, skipping children without it; each start zone
 * only acts if the vehicle is inside it.
 */
using UnityEngine;

public class StartMissionManager : MonoBehaviour
{
    public void StartMission()
    {
        for (var i = 0; i < transform.childCount; i++)
            transform.GetChild(i).SendMessage("StartNewMission", SendMessageOptions.DontRequireReceiver);
    }
}
