/*
 * Moves the follow camera in when something on layerMask lies behind it and eases it back out
 * otherwise. It does this by changing the distance of the SmoothCarFollow on the same object.
 * Start records that distance as the default, and each frame a ray is cast behind the camera to
 * set a target distance. The follow distance then eases toward that target.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour {

	public LayerMask layerMask;
	[HideInInspector]
	public float defaultCameraDistance;
	[HideInInspector]
	public float CameraDistance;
	public float MovementSpeed = 2;
	public float Sensibility = 4;
	private SmoothCarFollow smoothCarFollow;
	private Camera mainCam;
	private RaycastHit hit;
	private Ray ray;

	void Start ()
	{
		mainCam = Camera.main;
		smoothCarFollow = GetComponent<SmoothCarFollow> ();
		defaultCameraDistance = smoothCarFollow.distance;
		CameraDistance = defaultCameraDistance;
	}

	void Update ()
	{
		ray = mainCam.ScreenPointToRay (new Vector3 (Screen.width * 0.5f, Screen.height * 0.5f, 0));
		// Reversing the ray makes it point behind the camera. Its cast length is the current
		// follow distance plus Sensibility.
		ray.direction = -ray.direction;

		if(Physics.Raycast (ray, out hit, smoothCarFollow.distance + Sensibility, layerMask))
		{
			// A hit closer than 2 snaps the target to just in front of it, clamped between 1 and
			// the default, so a hit at 1.5 gives 1.4. Hits between 2 and 4 leave the target
			// unchanged.
			if(hit.distance < 2)
			{
				CameraDistance = hit.distance - 0.1f;
				CameraDistance = Mathf.Clamp (CameraDistance, 1, defaultCameraDistance);
			}else if(hit.distance > 4)
			{
				CameraDistance = Mathf.Lerp (CameraDistance, defaultCameraDistance, Time.deltaTime * MovementSpeed / 4); 
			}
		}else{
			CameraDistance = Mathf.Lerp (CameraDistance, defaultCameraDistance, Time.deltaTime * MovementSpeed / 4);
		}

		// At the default MovementSpeed of 2 and 60 fps, each lerp closes about a 120th of the gap
		// per frame.
		smoothCarFollow.distance = Mathf.Lerp (smoothCarFollow.distance, CameraDistance, Time.deltaTime * MovementSpeed / 4);
	}
}
