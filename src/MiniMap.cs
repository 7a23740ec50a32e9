/*
 * Turns touch input into a top-down minimap view: a child camera that is panned by one-finger
 * drags, zoomed by two-finger pinches and clamped to a box around the minimap root. OnEnable finds
 * the camera and resets it to fully zoomed out over the vehicle. Update handles pinch zoom and,
 * after SmoothCenterOnVehicle sets the flag, eases the camera back to the vehicle until it is
 * close enough to snap and stop. Every position change ends in ClampCameraPosition, so the camera
 * stays within ±MaxX and ±MaxY of its parent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MiniMap : MonoBehaviour {

    [HideInInspector]
    public Camera cam;
    public float MoveSensitivity;
    public float ZoomSensitivity = 100;
    public float MaxZoom = 1600;
    public float MinZoom = 50;
    public float MaxX;
    public float MaxY;
    /// <summary>
    /// Mirrors cam.orthographicSize; pinch zoom changes this value, clamps it, and only then writes
    /// it back to the camera.
    /// </summary>
    float Zoom = 1;
    bool LerpCamToVehicle;

	void OnEnable() {

        cam = transform.GetChild(0).GetComponent<Camera>();

        CenterOnVehicle();
        // The camera starts fully zoomed out, and Zoom is synced so the first pinch starts from
        // MaxZoom.
        cam.orthographicSize = MaxZoom;
        Zoom = cam.orthographicSize;

	}

    void Update() {

        #region pinch zoom

        if (Input.touchCount == 2) {

            Touch touchOne = Input.GetTouch(0);
            Touch touchTwo = Input.GetTouch(1);

            Vector2 oldPosOne = touchOne.position - touchOne.deltaPosition;
            Vector2 oldPosTwo = touchTwo.position - touchTwo.deltaPosition;

            float oldMagnitude = (oldPosOne - oldPosTwo).magnitude;
            float magnitude = (touchOne.position - touchTwo.position).magnitude;

            // Spreading the fingers (magnitude > oldMagnitude) shrinks the orthographic size,
            // which zooms in. The step is scaled by the current size over the screen width.
            // Example: a 20 px spread with sensitivity 100, size 800 and width 1600 gives
            // 20*100*800/1600 = 1000, so the clamp stops at MinZoom 50.
            Zoom -= (magnitude - oldMagnitude) * ZoomSensitivity * cam.orthographicSize / Screen.width;
            Zoom = Mathf.Clamp(Zoom, MinZoom, MaxZoom);
            cam.orthographicSize = Zoom;

        }

        #endregion

        if (LerpCamToVehicle) {
            LerpCameraToVehicle();
        }

    }

    public void OnDrag(BaseEventData data) {

        if (Input.touchCount == 1) {

            // The camera moves opposite to the finger, so the map follows the drag. Scaling by
            // orthographicSize / Screen.width makes a swipe cover more ground when zoomed out.
            cam.transform.position += new Vector3(-Input.GetTouch(0).deltaPosition.x, 0, -Input.GetTouch(0).deltaPosition.y) * MoveSensitivity * cam.orthographicSize / Screen.width;

            ClampCameraPosition();

        }

    }

    public void CenterOnVehicle() {

        cam.transform.position = new Vector3(VehicleManager.Vehicle.transform.position.x, transform.position.y, VehicleManager.Vehicle.transform.position.z);

        ClampCameraPosition();

    }

    public void SmoothCenterOnVehicle() {

        LerpCamToVehicle = true;

    }

    void LerpCameraToVehicle() {

        // Each frame covers a fraction deltaTime*9 of the remaining gap; at 60 fps that is about
        // 15%. The target is not clamped, only the final snap is.
        cam.transform.position = Vector3.Lerp(cam.transform.position, new Vector3(VehicleManager.Vehicle.transform.position.x, transform.position.y, VehicleManager.Vehicle.transform.position.z), Time.deltaTime * 9);

        // The distance is measured only on the XZ plane. Once it is under 5 units, the camera
        // snaps and clamps via CenterOnVehicle and the lerp stops.
        if (Vector2.Distance(new Vector2(cam.transform.position.x, cam.transform.position.z), new Vector2(VehicleManager.Vehicle.transform.position.x, VehicleManager.Vehicle.transform.position.z)) < 5) {
            CenterOnVehicle();
            LerpCamToVehicle = false;
        }

    }

    void ClampCameraPosition() {

        // Clamps in the parent's local space and forces local y to 0, so the camera height always
        // equals the minimap root's height.
        cam.transform.localPosition = new Vector3(Mathf.Clamp(cam.transform.localPosition.x, -MaxX, MaxX), 0, Mathf.Clamp(cam.transform.localPosition.z, -MaxY, MaxY));

    }

}
