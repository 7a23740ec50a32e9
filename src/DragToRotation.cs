/*
 * Lets a touch drag on this UI element swing the camera around the player's vehicle. Starting a
 * drag parents the camera to the vehicle and turns off SmoothCarFollow. Moving touches then turn
 * the vehicle's camera rotation point around its y axis. A tap with no drag ends the rotation at
 * once, while the end of a drag hands the camera back four seconds later unless a new drag starts
 * first.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragToRotation : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler {
	
	[HideInInspector]
	public bool Drag;

	[HideInInspector]
	public float Rotation;
	private Camera mainCam;
	private Driving driving;
	private bool CanEndRotation;

	void Start ()
	{
		mainCam = Camera.main;
	}

	public void OnBeginDrag (PointerEventData data)
	{
		driving = VehicleManager.driving;
		driving.ParentCameraToVehicle ();
		mainCam.GetComponent<SmoothCarFollow> ().enabled = false;
		// Zeroing the roll keeps the camera level while it orbits.
		mainCam.transform.rotation = Quaternion.Euler (mainCam.transform.rotation.eulerAngles.x, mainCam.transform.rotation.eulerAngles.y, 0);
		// Clearing the flag stops the pointer-up that ends this drag from restoring the camera at
		// once. The delayed EndRotation scheduled in OnEndDrag does that instead.
		CanEndRotation = false;
		CancelInvoke ("EndRotation");
	}

	public void OnPointerDown (PointerEventData data)
	{
		CanEndRotation = true;
	}

	public void OnPointerUp (PointerEventData data)
	{
		if(CanEndRotation)
		{
			EndRotation();
		}
	}

	public void OnDrag (PointerEventData data)
	{
		Drag = true;

		for(int i = 0; i < Input.touchCount; i++)
		{
			if(Input.GetTouch (i).phase == TouchPhase.Moved)
			{
				// Each pixel of horizontal touch movement turns the rotation point by 2 degrees.
				driving.CameraRotationPoint.transform.Rotate (0, Input.GetTouch (i).deltaPosition.x * 2f, 0);
			}
		}
	}

	public void OnEndDrag (PointerEventData data)
	{
		CancelInvoke ("EndRotation");
		Invoke ("EndRotation", 4);
	}

	public void EndRotation ()
	{
		Drag = false;
		mainCam.transform.parent = null;
		mainCam.GetComponent<SmoothCarFollow> ().enabled = true;
	}
}
