/*
 * Keeps a chase camera behind and above the static target each physics step, easing its yaw and
 * height toward the target's before aiming at it. SetDistance and SetHeight build the position
 * from currentRotation and currentHeight, which FixedUpdate, Reset and SetDistanceHeightForced set
 * first. Reset and SetDistanceHeightForced read the target without a null check, so it must be
 * assigned before they run.
 */
using UnityEngine;

public class SmoothCarFollow : MonoBehaviour
{
    public static Transform target;
    public float distance = 10.0f;
    public float height = 3.5f;
    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;
    [HideInInspector] public bool LookBackwards;
    private float AccX;
    private Quaternion currentRotation;
    private float currentHeight;

    private void FixedUpdate()
    {
        if (!target)
            return;

        // LookBackwards adds 180 degrees, which swings the camera to the front of the car looking
        // back at it.
        float wantedRotationAngle = LookBackwards ? target.eulerAngles.y + 180 : target.eulerAngles.y;

        var wantedHeight = target.position.y + height;
        // Yaw is read back from the transform each step, so easing continues from wherever the
        // camera really is.
        var currentRotationAngle = transform.eulerAngles.y;
        currentHeight = transform.position.y;

        // Damp the rotation around the Y(up) ax
        currentRotationAngle =
            Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

        // Each call closes a fraction of the gap equal to damping times the step; with 2 and 0.02
        // that is 4% of the remaining height, and yaw works the same way with rotationDamping.
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        // Convert the angle into a rotation by specifying the Y(up) axis
        currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

        // SetDistance overwrites the whole position, y included, so SetHeight must come after it.
        SetDistance();
        SetHeight();

        transform.LookAt(target);

        // Tilt mode rolls the camera against the smoothed sideways accelerometer reading.
        if (Options.RotateCamera == 1 && Options.ControlMode == 0)
        {
            AccX = Mathf.Lerp(AccX, Input.acceleration.x, Time.deltaTime * 10);
            transform.Rotate(Vector3.forward * -AccX * Time.deltaTime * 1100);
        }
    }

    /// <summary>
    /// Also pushes the new distance into CameraMovement and sets currentHeight directly, so the
    /// camera jumps into place at once instead of easing.
    /// </summary>
    public void SetDistanceHeightForced(float NewHeight, float NewDistance)
    {
        distance = NewDistance;
        var camMove = GetComponent<CameraMovement>();
        camMove.defaultCameraDistance = NewDistance;
        camMove.CameraDistance = NewDistance;
        SetDistance();
        height = NewHeight;
        currentHeight = NewHeight + target.position.y;
        SetHeight();
    }

    public void Reset()
    {
        currentRotation = Quaternion.Euler(0, target.eulerAngles.y, 0);

        currentHeight = target.position.y + height;
        SetDistance();
        SetHeight();
        transform.LookAt(target);
    }

    private void SetDistance()
    {
        transform.position = target.position;
        // Steps back from the target along the eased yaw's forward direction by distance.
        transform.position -= currentRotation * Vector3.forward * distance;
    }

    private void SetHeight()
    {
        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
    }
}
