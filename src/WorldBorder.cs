/*
 * Opens a window and pauses the game when a vehicle-tagged object hits the border. The window's
 * buttons can open the link stored in GlobalVariables or hide the window again.
 */
using UnityEngine;

public class WorldBorder : MonoBehaviour
{
    public GameObject Window;
    public IngameUI ingameUI;

    private void OnCollisionEnter(Collision other)
    {
        if (other.transform.CompareTag("Vehicle"))
        {
            Window.SetActive(true);
            ingameUI.Pause();
        }
    }

    public void OpenPlayStore()
    {
        Application.OpenURL(GlobalVariables.ProVersionLink);
    }

    public void CloseWindow()
    {
        Window.SetActive(false);
    }
}
