using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The driving HUD on the main camera: touch steering, the stunt message, pause and the reset of
/// the world's objects.
/// </summary>
public class IngameUI : MonoBehaviour
{
	/// <summary>
	/// Steering from the on-screen buttons; Driving uses it in place of the tilt when it is set.
	/// </summary>
	public static Vector3 Acc;
	/// <summary>
	/// Every object that takes "ResetObject" when the world is reset.
	/// </summary>
	public static List<GameObject> ResetGameObject = new List<GameObject> ();

	public DragToRotation DragToRotationPlane;
	public GameObject GameUI;
	public Behaviour Blur;
	public GameObject[] HideDuringMission;
	public Text OneTimeStuntText;
	public Animation OneTimeStuntAnimation;
	public bool GamePaused;

	public void ResetObjects ()
	{
		// Each object registered itself in its Start, so it was shown then; it is shown again
		// first, since a hidden one (a collected nitro bottle) would not get the message.
		foreach (GameObject resetObject in ResetGameObject)
			if (resetObject) {
				resetObject.SetActive (true);
				resetObject.SendMessage ("ResetObject", SendMessageOptions.DontRequireReceiver);
			}
	}

	public void Pause ()
	{
		GamePaused = true;
		VehicleManager.driving.PauseVehicle (true);
	}

	public void Resume ()
	{
		GamePaused = false;
		VehicleManager.driving.PauseVehicle (false);
	}

	public void SetGameUIActive (bool state)
	{
		GameUI.SetActive (state);
	}

	public void EnableBlur (bool state)
	{
		Blur.enabled = state;
	}

	public void OnMissionStart ()
	{
		foreach (GameObject hidden in HideDuringMission)
			hidden.SetActive (false);
	}

	public void OnMissionEnd ()
	{
		foreach (GameObject hidden in HideDuringMission)
			hidden.SetActive (true);
	}

	public void OneTimeStunt (string text)
	{
		OneTimeStuntText.text = text;
		OneTimeStuntAnimation.Play ("OneTimeStunt");
	}

	public void ClickingSteerLeft ()
	{
		Acc.x = -1;
	}

	public void ClickingSteerRight ()
	{
		Acc.x = 1;
	}

	public void ReleasingSteerLeft ()
	{
		Acc.x = 0;
	}

	public void ReleasingSteerRight ()
	{
		Acc.x = 0;
	}
}
