/*
 * Marks a mission start zone. While the vehicle is inside the trigger, the manager's start panel
 * shows, and StartNewMission begins mission MissionIndex only if the vehicle is still inside.
 */
using UnityEngine;

public class StartMission : MonoBehaviour
{
    public MissionManager missionManager;
    public TextMesh textMesh;
    public int MissionIndex;
    private bool InsideTrigger;

    private void Update()
    {
        // The label follows the current language each frame, and only when MissionIndex is within
        // the missions array; languages other than 0 and 1 leave it unchanged.
        if (textMesh != null && MissionIndex < missionManager.missions.Length && MissionIndex > -1)
        {
            if (Options.Language == 0)
                textMesh.text = missionManager.missions[MissionIndex].MissionName;
            if (Options.Language == 1)
                textMesh.text = missionManager.missions[MissionIndex].MissionNameDE;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Vehicle") && !missionManager.ingameUI.GamePaused)
        {
            InsideTrigger = true;
            missionManager.ShowStartPanel(MissionIndex);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Vehicle"))
        {
            InsideTrigger = false;
            missionManager.HideStartPanel();
        }
    }

    public void StartNewMission()
    {
        if (InsideTrigger)
        {
            missionManager.StartMission(MissionIndex, "A");
            InsideTrigger = false;
        }
    }
}
