/*
 * Copies another camera's field of view onto this object's camera every frame.
 */
using UnityEngine;

public class CameraFOV : MonoBehaviour {

	Camera myCam;
	public Camera cam;

	void Start ()
	{
		myCam = GetComponent<Camera> ();
	}
	
	void Update ()
	{
		myCam.fieldOfView = cam.fieldOfView;
	}
}
