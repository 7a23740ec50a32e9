/*
 * Shows Panel while a vehicle-tagged collider is inside this trigger, except that entering during
 * pause does nothing; leaving always hides it.
 */
using UnityEngine;

public class StartMissionLite : MonoBehaviour
{
    public GameObject Panel;
    public IngameUI ingameUI;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Vehicle") && !ingameUI.GamePaused)
            Panel.SetActive(true);
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Vehicle"))
            Panel.SetActive(false);
    }
}
