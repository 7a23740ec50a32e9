using UnityEngine;
using System.Collections.Generic; //for layer List<GameObject>

public class DrivingAI : MonoBehaviour {

	public AIPath aIPath;
	public AIPathObject CurrentAIPathObject;
	public int currentPathObject;

	int RacerIndex;
	[HideInInspector]
	public int Laps;
	public WheelCollider leftWheel;
	public WheelCollider rightWheel;
	public WheelCollider BleftWheel;
	public WheelCollider BrightWheel;
	public Transform leftWheelMD;
	public Transform rightWheelMD;
	public Transform BleftWheelMD;
	public Transform BrightWheelMD;

	GameObject Chassi;
	WheelHit hit1;
	WheelHit hit2;
	WheelHit hit3;
	WheelHit hit4;
	GameObject Cube2;
	GameObject Cube22;
	List<GameObject> ToDefaultLayer = new List<GameObject>();
	LayerMask layerMask = 8192;

	MeshRenderer ChassiMeshRenderer;
	MeshRenderer leftWheelMDMeshRenderer;
	MeshRenderer rightWheelMDMeshRenderer;
	MeshRenderer BleftWheelMDMeshRenderer;
	MeshRenderer BrightWheelMDMeshRenderer;

	Material MatTires;
	Material MatChassi;
	Material MatInvisibleChassi;
	Material MatInvisibleTires;
	
	public float maxTorque = 50;
	public float maxBrakeTorque = 50;
	public float MaxSpeed;
	public float MaxBackSpeed;
	public float EngineBrake;
	public bool active = true;
	public bool Brake;
	[HideInInspector]
	public bool Reverse;
	public float SensorLength = 2;
	public float SensorSideLength = 1;
	[HideInInspector]
	public float currentSpeed;
	[HideInInspector]
	public int kmh;
	[HideInInspector]
	public float steerAngle;
	public float HandbrakeFriction = 0.3f;
	public float DriftFriction = 0.6f;
	public float StandardFriction = 0.7f;
	public float DriftSlip = 0.3f;
	public GameObject[] NitroParticles = new GameObject[2];
	public float NitroTorque = 40000;
	public float NitroTankMax = 2;
	public float[] GearBox = new float[5];
	[HideInInspector]
	public int currentGear = -1;
	[Range(0, 1)]
	public float NitroSoundVolume = 0.6f;
	[Range(0, 1)]
	public float CarSoundVolume = 0.5f;
	float ResetTimer;
	bool SensorFrontRight;
	bool SensorFrontLeft;
	
	public Transform centerOfMass;
	bool isGrounded;

	Rigidbody rigid;

	public float NitroTank;
	bool NitroStateLast;
	AudioSource carSoundsSource;
	AudioSource NitroSoundSource;
	public AudioClip NitroSound;
	public UnityEngine.Audio.AudioMixer audioMixer;
	
	float gearMin;
	float gearMax;

	public void SetAIPath(AIPath path) {
		aIPath = path;
		GetCurrentPathObject();
	}

	void Start() {
		GetComponent<Rigidbody>().centerOfMass = centerOfMass.localPosition;

		Cube2 = transform.FindChild("Cube2").gameObject;
		Cube22 = transform.FindChild("Cube22").gameObject;

		Chassi = leftWheelMD.parent.FindChild("Chassis").gameObject;
		
		ChassiMeshRenderer = Chassi.GetComponent<MeshRenderer>();
		leftWheelMDMeshRenderer = leftWheelMD.GetComponent<MeshRenderer>();
		rightWheelMDMeshRenderer = rightWheelMD.GetComponent<MeshRenderer>();
		BrightWheelMDMeshRenderer = BrightWheelMD.GetComponent<MeshRenderer>();
		BleftWheelMDMeshRenderer = BleftWheelMD.GetComponent<MeshRenderer>();

		MatChassi = new Material(ChassiMeshRenderer.sharedMaterial);
		MatChassi.color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
		MatTires = leftWheelMDMeshRenderer.sharedMaterial;

		MatInvisibleChassi = ChassiMeshRenderer.material;
		MatInvisibleChassi.shader = Shader.Find("Transparent/Diffuse");
		MatInvisibleChassi.color = new Color(1, 1, 1, 0.4f);

		MatInvisibleTires = leftWheelMDMeshRenderer.material;
		MatInvisibleTires.shader = Shader.Find("Transparent/Diffuse");
		MatInvisibleTires.color = Color.white;

		ChassiMeshRenderer.material = MatChassi;
		ChangeWheelMaterial(MatTires);

		AudioSource[] audios = gameObject.GetComponents<AudioSource>();
		carSoundsSource = audios[0];
		NitroSoundSource = audios[1];

		rigid = GetComponent<Rigidbody>();

		NitroTank = NitroTankMax;
	}
	
	void FixedUpdate() {
		if(isGrounded) currentSpeed = rigid.velocity.magnitude
			* 2;
		kmh = (int)currentSpeed;
		
		if(active) {
			Vector3 pointPosition = transform.InverseTransformPoint(new Vector3(aIPath.PathObjects[currentPathObject].position.x, transform.position.y, aIPath.PathObjects[currentPathObject].position.z));
			steerAngle = pointPosition.x/pointPosition.magnitude;
			Vector3 SensorStart = transform.position;
			SensorStart += transform.forward * 5;
			SensorStart += transform.up * 1;
			Vector3 SensorStartSide = transform.position;
			SensorStartSide += transform.up * 1;
			RaycastHit hit;
			if(Physics.Raycast(SensorStartSide + transform.right*2 + transform.forward*3, transform.right, out hit, SensorSideLength, layerMask)) {
				SensorFrontRight = true;
				steerAngle = -0.5f;
			}else{
				SensorFrontRight = false;
			}
			Debug.DrawRay(SensorStartSide + transform.right*2 + transform.forward*3, transform.right);

			if(Physics.Raycast(SensorStartSide - transform.right*2 + transform.forward*3, -transform.right, out hit, SensorSideLength, layerMask)) {
				SensorFrontLeft = true;
				steerAngle = 0.5f;
			}else{
				SensorFrontLeft = false;
			}
			Debug.DrawRay(SensorStartSide - transform.right*2 + transform.forward*3, -transform.right);

			if(Physics.Raycast(SensorStart, transform.forward, out hit, SensorLength, layerMask)) {
				if(hit.transform.tag != "Rigidbody") {
					Brake = true;
				}else{
					Brake = false;
				}
			}else{
				Brake = false;
			}
			Debug.DrawRay(SensorStart, transform.forward);
			

			if(currentSpeed < MaxSpeed && !Brake) {
				leftWheel.motorTorque = maxTorque;
				rightWheel.motorTorque = maxTorque;
				BleftWheel.motorTorque = maxTorque;
				BrightWheel.motorTorque = maxTorque;
			}
			
			if(CurrentAIPathObject.Brake && CurrentAIPathObject.kmh<kmh) Brake = true;
			
			if(CurrentAIPathObject.Brake) {
				if(kmh < CurrentAIPathObject.kmh+5 && kmh > CurrentAIPathObject.kmh-5 || kmh < CurrentAIPathObject.kmh) {
					Brake = false;
					leftWheel.motorTorque = maxTorque;
					rightWheel.motorTorque = maxTorque;
					BleftWheel.motorTorque = maxTorque;
					BrightWheel.motorTorque = maxTorque;
				}else{
					leftWheel.motorTorque = 0;
					rightWheel.motorTorque = 0;
					BleftWheel.motorTorque = 0;
					BrightWheel.motorTorque = 0;
				}
			}

			if(Brake) {
				if(Reverse || rigid.velocity.magnitude < 1) {
					leftWheel.brakeTorque = 0;
					rightWheel.brakeTorque = 0;
					BleftWheel.brakeTorque = 0;
					BrightWheel.brakeTorque = 0;
					leftWheel.motorTorque = -maxTorque;
					rightWheel.motorTorque = -maxTorque;
					BleftWheel.motorTorque = -maxTorque;
					BrightWheel.motorTorque = -maxTorque;
					Reverse = true;
				}else if(rigid.velocity.magnitude > 1) {
					leftWheel.motorTorque = 0;
					rightWheel.motorTorque = 0;
					BleftWheel.motorTorque = 0;
					BrightWheel.motorTorque = 0;
					leftWheel.brakeTorque = maxBrakeTorque;
					rightWheel.brakeTorque = maxBrakeTorque;
					BleftWheel.brakeTorque = maxBrakeTorque;
					BrightWheel.brakeTorque = maxBrakeTorque;
					Reverse = false;
				}
			}else{
				leftWheel.brakeTorque = 0;
				rightWheel.brakeTorque = 0;
				BleftWheel.brakeTorque = 0;
				BrightWheel.brakeTorque = 0;
				Reverse = false;
			}

			if(CurrentAIPathObject.CanUseNitro && NitroTank>0) {		//Nitro
				if(!NitroStateLast) {
					NitroStateLast = true;
					NitroSoundSource.Play();
					for(int i = 0; i < NitroParticles.Length; i++) {
						NitroParticles[i].SetActive(true);
					}
				}
				NitroTank -= Time.deltaTime;
				if(isGrounded) {
					leftWheel.motorTorque = maxTorque+NitroTorque;
					rightWheel.motorTorque = maxTorque+NitroTorque;
					BleftWheel.motorTorque = maxTorque+NitroTorque;
					BrightWheel.motorTorque = maxTorque+NitroTorque;
				}
			}else{
				NitroStateLast = false;
				for(int i = 0; i < NitroParticles.Length; i++) {
					NitroParticles[i].SetActive(false);
				}
				NitroSoundSource.Stop();
			}
		}else{
			leftWheel.brakeTorque = 200000;
			rightWheel.brakeTorque = 200000;
			BleftWheel.brakeTorque = 200000;
			BrightWheel.brakeTorque = 200000;
			leftWheel.steerAngle = 0;
			rightWheel.steerAngle = 0;
		}
	}
	
	void Update() {
		#if UNITY_EDITOR
		if(Input.GetKey(KeyCode.F1)) {
			GetComponent<Rigidbody>().centerOfMass = centerOfMass.localPosition;
		}
		#endif

		if(active) {
			CheckisGrounded();
			leftWheelMD.Rotate(-leftWheel.rpm/60*360*Time.deltaTime,0,0);
			rightWheelMD.Rotate(-rightWheel.rpm/60*360*Time.deltaTime,0,0);
			BleftWheelMD.Rotate(BleftWheel.rpm/60*360*Time.deltaTime,0,0);
			BrightWheelMD.Rotate(BrightWheel.rpm/60*360*Time.deltaTime,0,0);
			leftWheel.steerAngle = steerAngle * 35;
			rightWheel.steerAngle = steerAngle * 35;
			Vector3 steeringWheelRot = leftWheelMD.localEulerAngles;
			Vector3 steeringWheelRot2 = rightWheelMD.localEulerAngles;
			steeringWheelRot.y = leftWheel.steerAngle-leftWheelMD.localEulerAngles.z-180;
			steeringWheelRot2.y = rightWheel.steerAngle-rightWheelMD.localEulerAngles.z-180;
			leftWheelMD.localEulerAngles = steeringWheelRot;
			rightWheelMD.localEulerAngles = steeringWheelRot2;

			for(int i = 0; i < GearBox.Length; i++) {
				if(GearBox[i] > currentSpeed) {
					currentGear = i;
					break;
				}
			}

			if (currentGear == 0) {
				gearMin = 0;
			}else {
				gearMin = GearBox [currentGear - 1];
			}
			gearMax = GearBox [currentGear];
			carSoundsSource.pitch = ((currentSpeed - gearMin) / (gearMax - gearMin)) + 0.35f + currentGear * 0.5f;
			
			//Automatic Reset
			if(rigid.velocity.magnitude < 1) {
				ResetTimer += Time.deltaTime;
				if(ResetTimer > 1) {
					Restart();
					ResetTimer = 0;
				}
			}else{
				ResetTimer = 0;
			}
		}
	}
	
	void GetCurrentPathObject() {
		CurrentAIPathObject = aIPath.PathObjects[currentPathObject].GetComponent<AIPathObject>();
	}
	
	void ToggleCollider(bool enabled) {
		Cube2.SetActive(enabled);
		Cube22.SetActive(enabled);
	}

	void CheckisGrounded() {
		if(!leftWheel.GetGroundHit(out hit1) && !rightWheel.GetGroundHit(out hit2) && !BleftWheel.GetGroundHit(out hit3) && !BrightWheel.GetGroundHit(out hit4)) {
			isGrounded = false;
		}else{
			isGrounded = true;
		}
	}
	
	public void Restart() {
		ToggleCollider(false);
		rigid.velocity = Vector3.zero;
		Vector3 RotationTo;
		if(currentPathObject != 0) {
			transform.position = aIPath.PathObjects[currentPathObject-1].position;
			RotationTo = Quaternion.LookRotation(aIPath.PathObjects[currentPathObject].position - aIPath.PathObjects[currentPathObject-1].position).eulerAngles;
		}else{
			transform.position = aIPath.PathObjects[aIPath.PathObjects.Length - 1].position;
			RotationTo = Quaternion.LookRotation(aIPath.PathObjects[currentPathObject].position - aIPath.PathObjects[aIPath.PathObjects.Length-1].position).eulerAngles;
		}
		transform.localRotation = Quaternion.Euler(0f, RotationTo.y, 0f);
		ChangeWheelMaterial(MatInvisibleTires);
		ChassiMeshRenderer.material = MatInvisibleChassi;
		InvokeRepeating("CheckCollision", 0, 0.1f);
	}
	
	public void AIPathPointReached(int checkpoint) {
		if(checkpoint == currentPathObject) {
			if(currentPathObject+1 < aIPath.PathObjects.Length) {
				currentPathObject ++;
			}else{
				currentPathObject = 0;
				Laps ++;
			}
			GetCurrentPathObject();
		}
	}
	
	void SetWheelColliderLayer(int layer) {
		leftWheel.gameObject.layer = layer;
		rightWheel.gameObject.layer = layer;
		BleftWheel.gameObject.layer = layer;
		BrightWheel.gameObject.layer = layer;
	}
	
	void CheckCollision() {
		Collider[] collisions = Physics.OverlapSphere(transform.position, 5.5f);
		int hit = 0;
		foreach(Collider coll in collisions) {
			if(coll.tag == "VehicleCollider" && coll.transform != Cube2 && coll.transform != Cube22) {
				hit ++;
				SetWheelColliderLayer(10);
				coll.gameObject.layer = 10;
				ToDefaultLayer.Add(coll.gameObject);
			}
		}
		
		if(hit == 0) {
			ToggleCollider(true);
			SetWheelColliderLayer(0);
			for(int j = 0; j < ToDefaultLayer.Count; j++) {
				ToDefaultLayer[j].layer = 0;
			}
			ToDefaultLayer = new List<GameObject>();
			
			ChangeWheelMaterial(MatTires);
			ChassiMeshRenderer.material = MatChassi;
			CancelInvoke("CheckCollision");
		}
	}
	void ChangeWheelMaterial(Material mat) {
		leftWheelMDMeshRenderer.material = mat;
		rightWheelMDMeshRenderer.material = mat;
		BleftWheelMDMeshRenderer.material = mat;
		BrightWheelMDMeshRenderer.material = mat;
	}
}
