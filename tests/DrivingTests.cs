using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The player's car and its camera on the map scene; between frames the host plays the physics
/// engine (velocity, pose, wheel rpm and slip, collisions).
/// </summary>
public class DrivingTests : TestScene, IDisposable
{
	Driving car;
	Rigidbody body;
	SmoothCarFollow follow;

	public DrivingTests () { Release (); }

	public void Dispose () { Release (); }

	// Static: each test starts and ends with the pedals released and the car on the ground.
	static void Release ()
	{
		Driving.Gas = Driving.Brake = Driving.Reverse = Driving.Nitro = Driving.Handbrake = Driving.WheelLostGrip = false;
		Driving.isGrounded = true;
		GlobalVariables.AccelerometerCalibrationZ = 0;
	}

	// Loads the map scene and runs its first frame, in which VehicleManager spawns the car.
	void Play ()
	{
		MapScene.Build ();
		Engine.Frame ();
		car = VehicleManager.driving;
		body = car.GetComponent<Rigidbody> ();
		follow = MapScene.Camera.GetComponent<SmoothCarFollow> ();
	}

	// The physics step, which reads the motor torques after Driving's FixedUpdate (made later).
	class PhysicsStep : MonoBehaviour
	{
		public static float[] Motor = new float[4];

		void FixedUpdate ()
		{
			Driving d = VehicleManager.driving;
			WheelCollider[] wheels = { d.leftWheel, d.rightWheel, d.BleftWheel, d.BrightWheel };
			for (int i = 0; i < 4; i++) Motor[i] = wheels[i].motorTorque;
		}
	}

	static void StepPhysics () { new GameObject ("PhysicsStep").AddComponent<PhysicsStep> (); }

	static void Near (Vector3 expected, Vector3 actual)
	{
		Assert.True ((expected - actual).magnitude < 1e-3f, expected + " expected, got " + actual);
	}

	[Fact]
	public void PedalsDriveBrakeReverseAndEngineBrake ()
	{
		PlayerPrefsX.SetIntArray ("Tuning0", new[] { 0, 2, 1, 0, 1, 0, 0 });
		Play ();
		StepPhysics ();
		Driving.Gas = true;
		Engine.Frame ();
		// 1500 + 2 x 2500 acceleration + 1 x 1000 mass on every wheel.
		Assert.Equal (new[] { 7500f, 7500f, 7500f, 7500f }, PhysicsStep.Motor);

		Driving.Gas = false;
		Driving.Brake = true;
		body.velocity = new Vector3 (0, 0, 20);
		Engine.Frame ();
		Assert.Equal (8000f, car.BrightWheel.brakeTorque);
		Assert.True (car.BrakeLights[0].activeSelf);

		// Slow, the brake pedal reverses: lights off, the camera looks back.
		body.velocity = Vector3.zero;
		Engine.Frame ();
		Assert.Equal (-7500f, PhysicsStep.Motor[2]);
		Assert.Equal (0f, car.leftWheel.brakeTorque);
		Assert.False (car.BrakeLights[0].activeSelf);
		Assert.True (follow.LookBackwards);

		Driving.Brake = false;
		Engine.Frame ();
		Assert.Equal (0f, PhysicsStep.Motor[0]);
		Assert.Equal (500f, car.rightWheel.brakeTorque);
	}

	[Fact]
	public void SteeringFromTiltOrTouchNarrowsWithSpeed ()
	{
		Play ();
		Input.acceleration = new Vector3 (0.5f, 0, 0);
		// A held touch button takes over from the tilt until it is let go.
		TouchControlButton steerLeft = new GameObject ("SteerLeft", typeof (RectTransform)).AddComponent<TouchControlButton> ();
		steerLeft.ingameUI = MapScene.IngameUI;
		steerLeft.SteerRight = false;
		steerLeft.OnPointerEnter (null);
		Engine.Frame ();
		Assert.Equal (-60f, car.rightWheel.steerAngle, 3);
		steerLeft.OnPointerExit (null);
		Engine.Frame ();
		Assert.Equal (30f, car.rightWheel.steerAngle, 3);
		// Control mode 1 takes the touch value, even none.
		Options.ControlMode = 1;
		Engine.Frame ();
		Assert.Equal (0f, car.leftWheel.steerAngle);

		// At the top speed, 140, the lock is 0.4 of 60 degrees.
		Options.ControlMode = 0;
		body.velocity = new Vector3 (0, 0, 70);
		Engine.Frame ();
		Assert.Equal (12f, car.leftWheel.steerAngle, 3);
	}

	[Fact]
	public void GearPitchFovRollingBackAndHeld ()
	{
		Play ();
		float fov = MapScene.Camera.fieldOfView;
		body.velocity = new Vector3 (0, 0, 27.5f);
		Engine.Frame ();
		// Speed 55: gear 1 (40 to 70), half way: 0.5 + 0.35 + 1 x 0.5.
		Assert.Equal (1, car.currentGear);
		Assert.Equal (1.35f, car.GetComponents<AudioSource> ()[0].pitch, 3);
		Assert.Equal (Mathf.Lerp (fov, 90, 0.02f), MapScene.Camera.fieldOfView, 3);

		// Gas while rolling back faster than 10 brakes first.
		body.velocity = Vector3.zero;
		car.leftWheel.rpm = -200;
		Driving.Gas = true;
		Engine.Frame ();
		Assert.Equal (3000f, car.BleftWheel.brakeTorque);

		car.active = false;
		Engine.Frame ();
		Assert.Equal (200000f, car.rightWheel.brakeTorque);
		Assert.True (car.BrakeLights[0].activeSelf);
	}

	[Fact]
	public void NitroDrainsAddsTorqueAndSavesTheTank ()
	{
		GlobalVariables.NitroTank[0] = 1;
		PlayerPrefsX.SetIntArray ("Tuning0", new[] { 0, 0, 0, 0, 0, 0, 1 });
		Play ();
		StepPhysics ();
		AudioSource nitroSound = car.GetComponents<AudioSource> ()[1];
		Driving.Gas = Driving.Nitro = true;
		Engine.Frames (10);
		Assert.Equal (0.8f, GlobalVariables.NitroTank[0], 4);
		// 1500 + 30000 nitro + 1 x 1250 nitro level on every wheel.
		Assert.Equal (new[] { 32750f, 32750f, 32750f, 32750f }, PhysicsStep.Motor);
		Assert.True (car.NitroParticles[1].activeSelf);
		Assert.True (nitroSound.isPlaying);

		Driving.Nitro = false;
		Engine.Frame ();
		Assert.Equal (0.8f, PlayerPrefs.GetFloat ("NitroTank0", 0), 4);
		Assert.False (car.NitroParticles[1].activeSelf);
		Assert.False (nitroSound.isPlaying);

		// Held (as by a countdown) while it burns, the tank is saved too.
		Driving.Nitro = true;
		Engine.Frames (5);
		car.active = false;
		Engine.Frame ();
		Assert.Equal (0.7f, PlayerPrefs.GetFloat ("NitroTank0", 0), 4);
		Assert.False (car.NitroParticles[1].activeSelf);
		car.active = true;

		// An empty tank drives as without nitro.
		GlobalVariables.NitroTank[0] = 0;
		Driving.Nitro = true;
		Engine.Frames (2);
		Assert.Equal (1500f, PhysicsStep.Motor[3]);
		Assert.False (car.NitroParticles[0].activeSelf);
	}

	[Fact]
	public void AirtimeAndDriftPayTheirCoinsWhenTheyEnd ()
	{
		Play ();
		car.transform.position += new Vector3 (0, 10, 0);
		Engine.Frames (50);
		Assert.Equal ("AirTime: +250", car.StuntCoins);
		Assert.Equal (0, GlobalVariables.Coins);
		car.transform.position -= new Vector3 (0, 10, 0);
		Engine.Frames (2);
		Assert.Equal (250, PlayerPrefs.GetInt ("Coins", 0));

		// Handbrake above speed 25, turning: 20 frames x 2.5 = 1, x 50.
		Input.acceleration = new Vector3 (0.6f, 0, 0);
		body.velocity = new Vector3 (0, 0, 15);
		Driving.Handbrake = true;
		Engine.Frames (20);
		Assert.Equal ("Drift: +50", car.StuntCoins);
		Driving.Handbrake = false;
		Engine.Frame ();
		Assert.Equal (300, PlayerPrefs.GetInt ("Coins", 0));
	}

	[Fact]
	public void DriftNeedsHandbrakeAbove25OrLostGrip ()
	{
		Play ();
		Input.acceleration = new Vector3 (0.6f, 0, 0);
		body.velocity = new Vector3 (0, 0, 12);
		Driving.Handbrake = true;
		Engine.Frames (20);
		Assert.Equal ("", car.StuntCoins);

		// Without the handbrake, a rear wheel slipping beyond DriftSlip loses grip.
		Driving.Handbrake = false;
		car.BrightWheel.sidewaysSlip = 0.5f;
		Engine.Frames (20);
		Assert.True (Driving.WheelLostGrip);
		Assert.Equal (0.6f, car.BleftWheel.sidewaysFriction.stiffness);
		Assert.Equal ("Drift: +50", car.StuntCoins);
		// Straight on, the slip is no drift.
		Input.acceleration = Vector3.zero;
		Engine.Frames (2);
		Assert.False (Driving.WheelLostGrip);
		Assert.Equal (50, GlobalVariables.Coins);

		// Straight on, the handbrake holds while a front wheel slips and ends 0.15 s after.
		car.leftWheel.sidewaysSlip = 0.5f;
		Driving.Handbrake = true;
		Engine.Frames (20);
		Assert.True (Driving.Handbrake);
		car.leftWheel.sidewaysSlip = 0;
		Engine.Frames (9);
		Assert.False (Driving.Handbrake);
	}

	[Fact]
	public void BarrelRollAndRampagePayAtOnceAndShowTheStunt ()
	{
		PlayerPrefsX.SetIntArray ("Tuning0", new[] { 0, 0, 0, 1, 0, 0, 0 });
		Play ();
		Text stunt = MapScene.IngameUI.OneTimeStuntText;
		car.transform.position += new Vector3 (0, 10, 0);
		car.transform.rotation = Quaternion.Euler (0, 0, 10);
		for (int i = 0; i < 80; i++) {
			car.transform.Rotate (0, 0, -5);
			Engine.Frame ();
		}
		// Paid at once, in the air.
		Assert.Equal (1100, GlobalVariables.Coins);
		Assert.Equal ("BarrelRoll: + " + 1100.ToString ("N0"), stunt.text);
		Assert.Equal ("OneTimeStunt", MapScene.IngameUI.OneTimeStuntAnimation.lastPlayed);

		GameObject barrel = new GameObject ("Barrel");
		barrel.AddComponent<Rigidbody> ();
		barrel.AddComponent<Collider> ();
		barrel.AddComponent<Force> ().RampageObject = true;
		Engine.Frame ();
		barrel.SendMessage ("OnCollisionEnter", new Collision (car.GetComponent<Collider> (), new Vector3 (0, 0, 40), Vector3.zero));
		Assert.Equal ("Rampage: + 550", stunt.text);
		Assert.Equal (1650, PlayerPrefs.GetInt ("Coins", 0));
	}

	// A mission's path as its prefab holds it: AIPathObject points under an AIPath.
	static AIPath Path (params Vector3[] points)
	{
		GameObject path = new GameObject ("Path");
		path.SetActive (false);
		foreach (Vector3 at in points) {
			GameObject point = new GameObject ("Point");
			point.transform.SetParent (path.transform);
			point.transform.position = at;
			point.AddComponent<AIPathObject> ();
		}
		AIPath aiPath = path.AddComponent<AIPath> ();
		path.SetActive (true);
		return aiPath;
	}

	static string ShaderOf (Transform model) { return model.GetComponent<MeshRenderer> ().sharedMaterial.shader.name; }

	[Fact]
	public void PlaceOnTrackGhostsTheCarUntilNoCarIsNear ()
	{
		Play ();
		AIPath path = Path (new Vector3 (0, 0.5f, 20), new Vector3 (20, 0.5f, 40), new Vector3 (20, 0.5f, 80));
		car.SetPath (path);
		path.PathObjects[0].SendMessage ("OnTriggerEnter", car.GetComponent<Collider> ());
		Transform other = MapScene.BuildCarBody ("AICar", "AIVehicle", null).Root.transform;
		other.position = new Vector3 (3, 0.5f, 20);
		Transform cube = car.transform.FindChild ("Cube2"), otherCube = other.FindChild ("Cube22");
		car.transform.rotation = Quaternion.Euler (30, 0, 60);

		car.PlaceOnTrack ();
		Near (path.PathObjects[0].position, car.transform.position);
		Near (new Vector3 (0, 45, 0), car.transform.eulerAngles);
		Assert.False (cube.gameObject.activeSelf);
		Assert.Equal ("Transparent/Diffuse", ShaderOf (car.BleftWheelMD));
		Engine.Frames (10);
		Assert.Equal (10, otherCube.gameObject.layer);
		Assert.Equal (10, car.leftWheel.gameObject.layer);
		Assert.False (cube.gameObject.activeSelf);

		other.position = new Vector3 (100, 0.5f, 0);
		Engine.Frames (6);
		Assert.True (cube.gameObject.activeSelf);
		Assert.Equal (0, otherCube.gameObject.layer);
		Assert.Equal (0, car.leftWheel.gameObject.layer);
		Assert.Equal ("Standard", ShaderOf (car.BleftWheelMD));
		Assert.Equal ("Standard", ShaderOf (car.leftWheelMD.parent.FindChild ("Chassis")));

		// Before the first point it goes to the last one.
		car.SetPath (path);
		car.PlaceOnTrack ();
		Near (path.PathObjects[2].position, car.transform.position);
	}

	[Fact]
	public void PauseStopAndVolume ()
	{
		Options.Volume = 0.5f;
		Play ();
		float carDb, masterDb;
		Assert.True (car.audioMixer.GetFloat ("CarSoundVolume", out carDb) & car.audioMixer.GetFloat ("MasterVolume", out masterDb));
		Assert.Equal (new[] { -30f, -40f }, new[] { carDb, masterDb });

		body.velocity = new Vector3 (0, 0, 10);
		body.angularVelocity = new Vector3 (0, 2, 0);
		Vector3 at = car.transform.position;
		MapScene.IngameUI.Pause ();
		Engine.Frames (5);
		Assert.True (body.isKinematic);
		Assert.Equal (at, car.transform.position);
		MapScene.IngameUI.Resume ();
		Assert.False (body.isKinematic);
		Assert.Equal (new Vector3 (0, 0, 10), body.velocity);
		Assert.Equal (new Vector3 (0, 2, 0), body.angularVelocity);
		car.StopVehicle ();
		Assert.Equal (Vector3.zero, body.velocity);
	}

	[Fact]
	public void CalibrationAveragesTiltWhichDrivingTakesOff ()
	{
		Input.acceleration = new Vector3 (0, 0, -0.5f);
		Play ();
		Input.acceleration = new Vector3 (0, 0, -0.7f);
		Engine.Frames (20);
		Assert.Equal (0f, GlobalVariables.AccelerometerCalibrationZ);
		Engine.Frames (10);
		Assert.Equal (-0.7f, GlobalVariables.AccelerometerCalibrationZ, 3);

		// In the air, tilt Z less the calibration pitches the car: -0.2 + 0.7 = 0.5.
		Input.acceleration = new Vector3 (0, 0, -0.2f);
		car.transform.position += new Vector3 (0, 10, 0);
		Engine.Frames (2);
		Near (new Vector3 (-250, 0, 0), body.angularVelocity);
	}

	[Fact]
	public void CameraTrailsTheSpawnedCarAndRespawnReplacesIt ()
	{
		Options.CameraHeight = 5;
		Options.CameraDistance = 8;
		Play ();
		Vector3 spawn = MapScene.VehicleManager.VehicleSpawn.position;
		Near (spawn, car.transform.position);
		Assert.Same (car.transform, SmoothCarFollow.target);
		Assert.Equal (8f, follow.distance);
		Near (spawn + new Vector3 (0, 5, -8), MapScene.Camera.transform.position);

		// Reversing, the camera swings round in front of the car.
		Driving.Brake = true;
		Engine.Frames (250);
		Near (spawn + new Vector3 (0, 5, 8), MapScene.Camera.transform.position);

		GameObject first = VehicleManager.Vehicle;
		MapScene.VehicleManager.RespawnVehicle ();
		Engine.Frame ();
		Assert.True (first == null);
		Assert.Same (VehicleManager.Vehicle.transform, SmoothCarFollow.target);
		Near (spawn, VehicleManager.driving.transform.position);
	}

	[Fact]
	public void CameraPullsInAtAWallFovAndDisplay ()
	{
		Play ();
		Transform cam = MapScene.Camera.transform;
		CameraMovement movement = cam.GetComponent<CameraMovement> ();
		GameObject wall = new GameObject ("Wall");
		wall.AddComponent<Collider> ();
		wall.transform.position = cam.position - cam.forward * 1.5f;
		wall.transform.localScale = new Vector3 (10, 10, 1);
		Engine.Frame ();
		Assert.Equal (1f, movement.CameraDistance);
		Assert.Equal (9.91f, follow.distance, 3);
		wall.SetActive (false);
		Engine.Frame ();
		Assert.Equal (1.09f, movement.CameraDistance, 3);

		Camera second = new GameObject ("SecondCamera").AddComponent<Camera> ();
		second.gameObject.AddComponent<CameraFOV> ().cam = MapScene.Camera;
		GameObject display = new GameObject ("CameraDisplay");
		display.SetActive (false);
		CameraDisplay shown = display.AddComponent<CameraDisplay> ();
		RenderTexture texture = shown.MainCameraTexture = new RenderTexture (1280, 720, 24);
		Material material = shown.MainCameraTextureMaterial = new Material (Shader.Find ("UI/Default"));
		Image image = shown.MainCameraDisplay = new GameObject ("Display", typeof (RectTransform)).AddComponent<Image> ();
		display.SetActive (true);
		Engine.Frame ();
		Assert.Equal (MapScene.Camera.fieldOfView, second.fieldOfView);
		Assert.Same (texture, MapScene.Camera.targetTexture);
		Assert.Same (texture, material.mainTexture);
		Assert.Same (material, image.material);
	}

	[Fact]
	public void DragOrbitsUntilATapOrFourSeconds ()
	{
		Play ();
		DragToRotation drag = MapScene.IngameUI.DragToRotationPlane;
		Transform cam = MapScene.Camera.transform;
		PointerEventData pointer = new PointerEventData ();
		Vector3 offset = cam.position - car.transform.position;
		drag.OnPointerDown (pointer);
		drag.OnBeginDrag (pointer);
		Input.SetTouches (new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2 (20, 0) });
		drag.OnDrag (pointer);
		Input.SetTouches ();
		drag.OnEndDrag (pointer);
		drag.OnPointerUp (pointer);
		Engine.Frames (190);
		Assert.Same (car.CameraRotationPoint.transform, cam.parent);
		Assert.False (follow.enabled);
		Near (Quaternion.Euler (0, 40, 0) * offset, cam.position - car.transform.position);
		Engine.Frames (20);
		Assert.Null (cam.parent);
		Assert.True (follow.enabled);

		// A tap with no drag gives the camera back at once.
		drag.OnPointerDown (pointer);
		drag.OnBeginDrag (pointer);
		drag.OnEndDrag (pointer);
		drag.OnPointerUp (pointer);
		Assert.NotNull (cam.parent);
		drag.OnPointerDown (pointer);
		drag.OnPointerUp (pointer);
		Assert.Null (cam.parent);
	}

	[Fact]
	public void SkidMarksLayStripsAndGoBackAfterFiveSeconds ()
	{
		Play ();
		// The four wheels, all named Wheel, share one pool, filled once.
		Transform pool = GameObject.Find ("SkidMark_Wheel").transform;
		Assert.Equal (1100, pool.childCount);
		Func<int, Vector3[]> mark = i => pool.GetChild (i).GetComponent<MeshFilter> ().mesh.vertices;
		Input.acceleration = new Vector3 (0.6f, 0, 0);
		body.velocity = new Vector3 (0, 0, 10);
		Driving.Handbrake = true;
		Engine.Frames (2);
		// Each frame the wheels take the next four marks: mark 4 goes on from mark 0.
		Assert.False (pool.GetChild (8).gameObject.activeSelf);
		Near (mark (0)[1], mark (0)[2]);
		Near (mark (0)[3], mark (4)[0]);
		Near (mark (0)[2], mark (4)[1]);
		Near (mark (0)[2] + new Vector3 (0, 0, 0.2f), mark (4)[2]);
		// After a gap a new strip begins.
		Driving.Handbrake = false;
		Engine.Frame ();
		Driving.Handbrake = true;
		Engine.Frame ();
		Near (mark (8)[1], mark (8)[2]);

		// Back 5 s after laid: marks 4-7 at 5.04 s, mark 8 at 5.08 s.
		Driving.Handbrake = false;
		Engine.Frames (249);
		Assert.False (pool.GetChild (7).gameObject.activeSelf);
		Assert.True (pool.GetChild (8).gameObject.activeSelf);
		Engine.Frame ();
		Assert.False (pool.GetChild (8).gameObject.activeSelf);

		// A reused mark frees its old mesh.
		Mesh old = pool.GetChild (0).GetComponent<MeshFilter> ().mesh;
		Driving.Handbrake = true;
		Engine.Frame ();
		Assert.True (old == null);
	}
}
