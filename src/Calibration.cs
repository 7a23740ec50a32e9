/*
 * Calibrates the accelerometer Z axis. CalibrateAccelerationZ seeds the value with the current
 * reading and starts sampling. Update then blends in each frame's reading for half a second and
 * stores the result in GlobalVariables.
 */
using UnityEngine;

public class Calibration : MonoBehaviour {

	private float AverageAccelerometerValueZ;
	private float CaliTimer;
	private bool Calibrate;

	void Update ()
	{
		if(Calibrate)
		{
			// Each step keeps half the old value and adds half the new reading, so later samples
			// weigh more; this is a running blend, not a plain mean.
			AverageAccelerometerValueZ = (AverageAccelerometerValueZ + Input.acceleration.z) / 2;
			CaliTimer += Time.deltaTime;

			if (CaliTimer >= 0.5f) {
				GlobalVariables.AccelerometerCalibrationZ = AverageAccelerometerValueZ;
				Calibrate = false;
				CaliTimer = 0;
				Debug.Log ("Calibration Acceleromenter Z (FinalValue: " + AverageAccelerometerValueZ + ")");
			}
		}
	}

	public void CalibrateAccelerationZ ()
	{
		AverageAccelerometerValueZ = Input.acceleration.z;
		Calibrate = true;
		Debug.Log ("Calibration Acceleromenter Axis: Z");
	}
}
