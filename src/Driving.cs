/*
 * Drives a four-wheeled car with Unity WheelColliders from static input flags (Gas, Reverse,
 * Brake, Handbrake, Nitro) and tilt input, and pays coins for stunts. Start reads the current
 * car's tuning levels and paint from GlobalVariables and builds an opaque and a translucent
 * material set. FixedUpdate turns the flags into brake and motor torque. Update adjusts rear grip
 * for drifts, applies nitro and air control, counts stunts, raycasts each wheel to place its mesh
 * and set isGrounded, steers, and picks a gear for engine pitch. PlaceOnTrack and CheckCollision
 * together respawn the car on an AIPath and keep it translucent until no other vehicle is near.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

public class Driving : MonoBehaviour
{
    [HideInInspector]
    public static RaycastHit[] WheelRayhits = new RaycastHit[4];

    /// <summary>
    /// leftWheel and rightWheel receive the steering angle. BleftWheel and BrightWheel are the
    /// wheels whose sideways stiffness changes for drifting and handbrake. All four get the same
    /// motor and brake torque.
    /// </summary>
    public WheelCollider leftWheel;
    public WheelCollider rightWheel;
    public WheelCollider BleftWheel;
    public WheelCollider BrightWheel;
    /// <summary>
    /// Visual meshes are moved onto the raycast ground point and spun from their collider's rpm
    /// each Update. leftWheelMD's parent must have a child named "Chassis".
    /// </summary>
    public Transform leftWheelMD;
    public Transform rightWheelMD;
    public Transform BleftWheelMD;
    public Transform BrightWheelMD;
    /// <summary>
    /// Drive torque per wheel is maxTorque + AccelerationLevel*AccelerationTuning +
    /// MassLevel*MassTuning. For example, 50 + 2*2500 + 1*1000 = 6050.
    /// </summary>
    public float maxTorque = 50, maxBrakeTorque = 50;
    /// <summary>
    /// MaxSpeed is compared with currentSpeed. MaxBackSpeed is compared with the signed wheel speed
    /// currentSpeedOLD, so it is a lower bound that reverse speed must stay above.
    /// </summary>
    public float MaxSpeed, MaxBackSpeed, EngineBrake;
    /// <summary>
    /// Update eases the FOV toward currentSpeed/MaxSpeed*300, clamped to these bounds. With
    /// MaxSpeed 100 and speed 28, the target is 84.
    /// </summary>
    public float CameraFOVMin = 75, CameraFOVMax = 90;
    public bool active = true;
    /// <summary>
    /// The friction values are stiffness values for the rear wheels' sideways friction. DriftSlip
    /// is the rear sideways-slip magnitude above which the car counts as sliding.
    /// </summary>
    public float HandbrakeFriction = 0.3f, DriftFriction = 0.6f, StandardFriction = 0.7f, DriftSlip = 0.3f;
    public ParticleSystem[] SkidSmoke = new ParticleSystem[2];
    bool SpawnNewSkidMark = true;
    [HideInInspector]
    public float currentSpeed, currentSpeedOLD, kmh, steerAngle;
    /// <summary>
    /// Per-level increments; each is multiplied by the matching level in tuningStats.
    /// </summary>
    public int TopSpeedTuning = 10, AccelerationTuning = 2500, MassTuning = 1000, BrakesTuning = 5000;
    public float AirControlTuning = 6500;
    public float NitroTankTuning = 1;
    public int NitroAccelerationTuning = 1250;
    public float CoinMultiplier = 50;
    public bool HasBrakeLights = true;
    public GameObject[] BrakeLights = new GameObject[1];
    public GameObject[] NitroParticles = new GameObject[2];
    /// <summary>
    /// Nitro motor torque is maxTorque + NitroTorque + NitroLevel*NitroAccelerationTuning. For
    /// example, 50 + 30000 + 1*1250 = 31300.
    /// </summary>
    public float NitroTorque = 30000, NitroTankMax = 2;
    public float AirControl = 25000;
    private GameObject Chassi;
    private WheelHit hit1, hit2, hit3, hit4;
    private Vector3 Acc;
    private Camera mainCam;
    private IngameUI ingameUI;
    /// <summary>
    /// Read only by the 5-unit raycasts that fill WheelRayhits; the suspension raycasts hit every
    /// layer.
    /// </summary>
    private int layermask = 256;
    public Transform centerOfMass;
    /// <summary>
    /// Set in Update and true only when all four wheel raycasts hit within suspensionDistance +
    /// radius + 0.1. FixedUpdate uses it to gate speed and torque.
    /// </summary>
    public static bool isGrounded;
    /// <summary>
    /// Upper speed bound of each gear. The lookup in Update takes the first entry above
    /// currentSpeed, so entries must ascend.
    /// </summary>
    public float[] GearBox = new float[5];
    [HideInInspector]
    public int currentGear = -1;
    private Rigidbody rigid;
    private Vector3 pauseVelocity;
    private Vector3 pauseAngularVelocity;
    private MeshRenderer ChassiMeshRenderer, leftWheelMDMeshRenderer, rightWheelMDMeshRenderer, BleftWheelMDMeshRenderer, BrightWheelMDMeshRenderer;
    private Material MatTires, MatChassi, MatInvisibleChassi, MatInvisibleTires;
    /// <summary>
    /// Objects that CheckCollision moved to layer 10; they go back to layer 0 once the car is
    /// clear.
    /// </summary>
    private List<GameObject> ToDefaultLayer = new List<GameObject>();
    /// <summary>
    /// The car's own collider children. PlaceOnTrack disables them, and CheckCollision ignores them
    /// when counting nearby vehicles.
    /// </summary>
    private GameObject Cube2, Cube22;
    [HideInInspector]
    public int currentPathObject;
    [HideInInspector]
    public AIPath aIPath;
    [HideInInspector]
    public int Laps;
    private MissionManager missionManager;
    /// <summary>
    /// DriftTimer measures straight steering while the handbrake is held; DriftTimer2 measures low
    /// front-wheel slip. CheckcanStillDrift uses both.
    /// </summary>
    private float DriftTimer, DriftTimer2;
    [HideInInspector]
    public bool skidSmoke1, skidSmoke2;
    [HideInInspector]
    public static bool Gas = false, Reverse = false, Brake = false, Handbrake = false, WheelLostGrip = false, Nitro = false;
    [HideInInspector]
    public TuningStats tuningStats;
    /// <summary>
    /// StartRotationz holds the roll angle captured on the first airborne frame. A value of 0 means
    /// not yet captured, so landing resets it.
    /// </summary>
    private float StartRotationz, StartRotationx;
    private bool HalfRoll;
    private float StuntTime;
    public string StuntCoins, OneTimeStuntCoins;
    /// <summary>
    /// The stunt type that last added to StuntTime. StuntFinished pays only when its argument
    /// matches it.
    /// </summary>
    private StuntType DoingStuntType;
    public enum StuntType
    {
        AirTime, Drift
    }
    public enum OneTimeStuntType
    {
        BarrelRoll, Rampage
    }
    /// <summary>
    /// Whether nitro was firing last frame. It starts the nitro sound once and saves the tank when
    /// nitro ends.
    /// </summary>
    private bool NitroStateLast = false;
    private AudioSource carSoundsSource, NitroSoundSource;
    [Range(0, 1)]
    public float NitroSoundVolume = 0.6f, CarSoundVolume = 0.5f;
    /// <summary>
    /// Speed bounds of the current gear, used to compute engine pitch.
    /// </summary>
    private float gearMin, gearMax;
    public AudioClip NitroSound;
    public AudioMixer audioMixer;
    [HideInInspector]
    public GameObject CameraRotationPoint;

    // Use this for initialization
    void Start()
    {
        // Coins are loaded before any stunt adds to them. The static Nitro and Handbrake flags are
        // cleared because statics keep their values from an earlier car or scene.
        GlobalVariables.GetCoins();
        Nitro = false;
        Handbrake = false;
        Camera.main.GetComponent<Calibration>().CalibrateAccelerationZ();

        // Every torque, speed and coin formula reads tuningStats, so it must be set here before
        // the first FixedUpdate.
        tuningStats = GlobalVariables.Tuning[GlobalVariables.CurrentCar];

        GetComponent<Rigidbody>().centerOfMass = centerOfMass.localPosition;
        // The car needs at least two AudioSources in component order: the first for the engine,
        // the second for nitro. SetVolume uses both, so they must be assigned first.
        AudioSource[] sources = gameObject.GetComponents<AudioSource>();
        carSoundsSource = sources[0];
        NitroSoundSource = sources[1];
        SetVolume();

        rigid = GetComponent<Rigidbody>();

        CameraRotationPoint = new GameObject("CameraRotationPoint");
        CameraRotationPoint.transform.SetParent(transform);

        mainCam = Camera.main;
        ingameUI = mainCam.GetComponent<IngameUI>();
        // Needs an object tagged MissionManager; without one, GetComponent runs on null and
        // throws.
        missionManager = GameObject.FindWithTag("MissionManager").GetComponent<MissionManager>();

        // Cube2 and Cube22 must be direct children; if FindChild returns null, reading .gameObject
        // throws.
        Cube2 = transform.FindChild("Cube2").gameObject;
        Cube22 = transform.FindChild("Cube22").gameObject;

        Chassi = leftWheelMD.parent.FindChild("Chassis").gameObject;
        ChassiMeshRenderer = Chassi.GetComponent<MeshRenderer>();
        leftWheelMDMeshRenderer = leftWheelMD.GetComponent<MeshRenderer>();
        rightWheelMDMeshRenderer = rightWheelMD.GetComponent<MeshRenderer>();
        BrightWheelMDMeshRenderer = BrightWheelMD.GetComponent<MeshRenderer>();
        BleftWheelMDMeshRenderer = BleftWheelMD.GetComponent<MeshRenderer>();

        // A copy of the shared material, so painting it leaves other renderers that share the
        // original unchanged.
        MatChassi = new Material(ChassiMeshRenderer.sharedMaterial);
        // The tires keep the shared material itself; the opaque state restores it by reference.
        MatTires = leftWheelMDMeshRenderer.sharedMaterial;

        MatChassi.color = GlobalVariables.vehicleData[GlobalVariables.CurrentCar].Paint;
        MatChassi.SetFloat("_Metallic", GlobalVariables.vehicleData[GlobalVariables.CurrentCar].Metallic);
        MatChassi.SetFloat("_Glossiness", Paint.GlossinessFromMetallic(GlobalVariables.vehicleData[GlobalVariables.CurrentCar].Metallic));

        // Reading .material gives this renderer its own instance. That instance is turned into the
        // translucent chassis (alpha 0.4) used while respawning.
        MatInvisibleChassi = ChassiMeshRenderer.material;
        MatInvisibleChassi.shader = Shader.Find("Transparent/Diffuse");
        MatInvisibleChassi.color = new Color(1, 1, 1, 0.4f);

        MatInvisibleTires = leftWheelMDMeshRenderer.material;
        MatInvisibleTires.shader = Shader.Find("Transparent/Diffuse");
        MatInvisibleTires.color = Color.white;

        // The painted copy replaces the instance just made translucent, so the car starts opaque.
        ChassiMeshRenderer.material = MatChassi;

        ChangeWheelMaterial(MatTires);
    }

    void FixedUpdate()
    {
        // While airborne, currentSpeed keeps its last grounded value.
        if (isGrounded)
            currentSpeed = rigid.velocity.magnitude * 2f;
        // Derived from the wheel's rpm, so it goes negative when the wheel turns backwards.
        currentSpeedOLD = Mathf.PI * leftWheel.radius * leftWheel.rpm * 60 / 1000;

        kmh = Mathf.Round(currentSpeed);

        CameraRotationPoint.transform.position = transform.position;

        if (active)
        {
            if (Brake)
            {
                // Once the car is under 1 unit/s, or already reversing, holding Brake releases the
                // brakes and switches to Reverse. So braking to a stop turns into backing up.
                if (Reverse || rigid.velocity.magnitude < 1)
                { 
                    leftWheel.brakeTorque = 0;
                    rightWheel.brakeTorque = 0;
                    BleftWheel.brakeTorque = 0;
                    BrightWheel.brakeTorque = 0;
                    Reverse = true;
                    // Lights are toggled only when the first light's state differs, so SetActive
                    // isn't called every step.
                    if (HasBrakeLights && BrakeLights[0].activeInHierarchy)
                    {
                        for (int i = 0; i < BrakeLights.Length; i++)
                        {
                            BrakeLights[i].SetActive(false);
                        }
                    }
                }
                else if (rigid.velocity.magnitude > 1)
                {
                    leftWheel.brakeTorque = maxBrakeTorque + tuningStats.BrakesLevel * BrakesTuning;
                    rightWheel.brakeTorque = maxBrakeTorque + tuningStats.BrakesLevel * BrakesTuning;
                    BleftWheel.brakeTorque = maxBrakeTorque + tuningStats.BrakesLevel * BrakesTuning;
                    BrightWheel.brakeTorque = maxBrakeTorque + tuningStats.BrakesLevel * BrakesTuning;
                    Reverse = false;
                    if (HasBrakeLights && !BrakeLights[0].activeInHierarchy)
                    {
                        for (int i = 0; i < BrakeLights.Length; i++)
                        {
                            BrakeLights[i].SetActive(true);
                        }
                    }
                }
            }
            else
            {
                // With Brake released, the brakes open and Reverse clears, so reversing lasts only
                // while Brake is held.
                leftWheel.brakeTorque = 0;
                rightWheel.brakeTorque = 0;
                BleftWheel.brakeTorque = 0;
                BrightWheel.brakeTorque = 0;
                Reverse = false;
                if (HasBrakeLights && BrakeLights[0].activeInHierarchy)
                {
                    for (int i = 0; i < BrakeLights.Length; i++)
                    {
                        BrakeLights[i].SetActive(false);
                    }
                }
            }

            // Torque is applied only while grounded, under the tuned top speed and above
            // MaxBackSpeed. The top speed is MaxSpeed + TopSpeedLevel*TopSpeedTuning, for example
            // 100 + 3*10 = 130. Outside those limits, motor torque is zero.
            if (currentSpeed < MaxSpeed + tuningStats.TopSpeedLevel * TopSpeedTuning && currentSpeedOLD > MaxBackSpeed && isGrounded)
            {
                // Drives forward on Gas without Nitro, or with Nitro but an empty tank. An empty
                // tank falls back to normal torque.
                if ((Gas && !Nitro && !Brake) || (Gas && Nitro && !Brake && GlobalVariables.NitroTank[GlobalVariables.CurrentCar] <= 0))
                {
                    mainCam.GetComponent<SmoothCarFollow>().LookBackwards = false;

                    leftWheel.motorTorque = maxTorque + tuningStats.AccelerationLevel * AccelerationTuning + tuningStats.MassLevel * MassTuning;
                    rightWheel.motorTorque = maxTorque + tuningStats.AccelerationLevel * AccelerationTuning + tuningStats.MassLevel * MassTuning;
                    BleftWheel.motorTorque = maxTorque + tuningStats.AccelerationLevel * AccelerationTuning + tuningStats.MassLevel * MassTuning;
                    BrightWheel.motorTorque = maxTorque + tuningStats.AccelerationLevel * AccelerationTuning + tuningStats.MassLevel * MassTuning;
                }
                // Reverse uses the same torque magnitude, negated, and turns the follow camera to
                // look backwards.
                if ((Reverse && !Nitro && !Gas) || (Reverse && Nitro && !Gas && GlobalVariables.NitroTank[GlobalVariables.CurrentCar] <= 0))
                {
                    mainCam.GetComponent<SmoothCarFollow>().LookBackwards = true;

                    leftWheel.motorTorque = (maxTorque + tuningStats.AccelerationLevel * AccelerationTuning + tuningStats.MassLevel * MassTuning) * -1;
                    rightWheel.motorTorque = (maxTorque + tuningStats.AccelerationLevel * AccelerationTuning + tuningStats.MassLevel * MassTuning) * -1;
                    BleftWheel.motorTorque = (maxTorque + tuningStats.AccelerationLevel * AccelerationTuning + tuningStats.MassLevel * MassTuning) * -1;
                    BrightWheel.motorTorque = (maxTorque + tuningStats.AccelerationLevel * AccelerationTuning + tuningStats.MassLevel * MassTuning) * -1;
                }
            }
            else
            {
                leftWheel.motorTorque = 0;
                rightWheel.motorTorque = 0;
                BleftWheel.motorTorque = 0;
                BrightWheel.motorTorque = 0;
            }

            // Coasting: with no pedal input, or only Nitro with an empty tank, motor torque is cut
            // and EngineBrake slows the car.
            if ((!Gas && !Reverse && !Brake && !Nitro && isGrounded) || (Nitro && GlobalVariables.NitroTank[GlobalVariables.CurrentCar] <= 0 && isGrounded && !Gas && !Reverse && !Brake))
            {
                leftWheel.motorTorque = 0;
                rightWheel.motorTorque = 0;
                BleftWheel.motorTorque = 0;
                BrightWheel.motorTorque = 0;

                leftWheel.brakeTorque = EngineBrake;
                rightWheel.brakeTorque = EngineBrake;
                BleftWheel.brakeTorque = EngineBrake;
                BrightWheel.brakeTorque = EngineBrake;
            }
            // Pressing Gas while the wheels roll backwards faster than 10 applies full brakes, so
            // the car stops before driving forward.
            if (Gas && currentSpeedOLD < -10)
            {
                leftWheel.brakeTorque = maxBrakeTorque + tuningStats.BrakesLevel * BrakesTuning;
                rightWheel.brakeTorque = maxBrakeTorque + tuningStats.BrakesLevel * BrakesTuning;
                BleftWheel.brakeTorque = maxBrakeTorque + tuningStats.BrakesLevel * BrakesTuning;
                BrightWheel.brakeTorque = maxBrakeTorque + tuningStats.BrakesLevel * BrakesTuning;
            }
        }
        else
        {
            // With the car inactive, all wheels are held by brake torque, smoke stops, nitro ends
            // with the tank saved, and the brake lights turn on.
            leftWheel.brakeTorque = 200000;
            rightWheel.brakeTorque = 200000;
            BleftWheel.brakeTorque = 200000;
            BrightWheel.brakeTorque = 200000;
            if (SkidSmoke[0].enableEmission || SkidSmoke[1].enableEmission)
            {
                SkidSmoke[0].enableEmission = false;
                SkidSmoke[1].enableEmission = false;
            }

            if (NitroParticles[0].activeInHierarchy)
            {
                for (int i = 0; i < NitroParticles.Length; i++)
                {
                    NitroParticles[i].SetActive(false);
                }
                NitroSoundSource.Stop();
                GlobalVariables.SetNitroTank();
                NitroStateLast = false;
            }

            if (HasBrakeLights && !BrakeLights[0].activeInHierarchy)
            {
                for (int i = 0; i < BrakeLights.Length; i++)
                {
                    BrakeLights[i].SetActive(true);
                }
            }
        }
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.F1))
        {
            // Reapplies the center of mass while F1 is held, so centerOfMass can be moved at
            // runtime and tried out.
            GetComponent<Rigidbody>().centerOfMass = centerOfMass.localPosition;
        }

        Acc = Input.acceleration;
        // Subtracts the calibration offset stored by Calibration.CalibrateAccelerationZ in Start.
        Acc.z -= GlobalVariables.AccelerometerCalibrationZ;

        // A nonzero on-screen value overrides the tilt reading. In ControlMode 1, x always comes
        // from the UI, even when it is zero.
        if (IngameUI.Acc.x != 0 || Options.ControlMode == 1)
        {
            Acc.x = IngameUI.Acc.x;
        }
        if (IngameUI.Acc.z != 0)
        {
            Acc.z = IngameUI.Acc.z;
        }

        if (active)
        {
            // hit1 to hit4 are refreshed here, before CheckcanStillDrift reads hit1/hit2 and the
            // slip test below reads hit3/hit4.
            GetGroundHit();
            CheckcanStillDrift();
            if (!Handbrake)
            {
                SkidSmoke[0].enableEmission = false;
                SkidSmoke[1].enableEmission = false;
                // If either rear wheel's slip is beyond ±DriftSlip, grip is marked lost and rear
                // stiffness drops to DriftFriction. With DriftSlip 0.3, a slip of -0.4 qualifies.
                // The curve is copied from leftWheel so that only stiffness differs.
                if (hit3.sidewaysSlip < -DriftSlip || hit4.sidewaysSlip < -DriftSlip || hit3.sidewaysSlip > DriftSlip || hit4.sidewaysSlip > DriftSlip)
                {
                    WheelLostGrip = true;
                    WheelFrictionCurve sidewaysFic = leftWheel.sidewaysFriction;
                    sidewaysFic.stiffness = DriftFriction;
                    BleftWheel.sidewaysFriction = sidewaysFic;
                    BrightWheel.sidewaysFriction = sidewaysFic;
                }
                else
                {
                    WheelFrictionCurve sidewaysFic = leftWheel.sidewaysFriction;
                    sidewaysFic.stiffness = StandardFriction;
                    BleftWheel.sidewaysFriction = sidewaysFic;
                    BrightWheel.sidewaysFriction = sidewaysFic;
                }
                // WheelLostGrip is cleared only here, when steering is within ±6 degrees or speed
                // is under 10, not when slip drops. So a drift stunt lasts until one of these
                // holds.
                if ((steerAngle < 6 && steerAngle > -6) || (currentSpeed < 10 && currentSpeed > -10))
                {
                    WheelLostGrip = false;
                }
            }
            else if (Handbrake)
            {
                // With the handbrake on, each rear wheel smokes only while it touches ground and
                // Gas is held, and rear stiffness is set to HandbrakeFriction.
                if (BleftWheel.GetGroundHit(out hit3) && Gas)
                {
                    SkidSmoke[0].enableEmission = true;
                }
                else
                {
                    SkidSmoke[0].enableEmission = false;
                }

                if (BrightWheel.GetGroundHit(out hit4) && Gas)
                {
                    SkidSmoke[1].enableEmission = true;
                }
                else
                {
                    SkidSmoke[1].enableEmission = false;
                }

                WheelFrictionCurve sidewaysFic = leftWheel.sidewaysFriction;
                sidewaysFic.stiffness = HandbrakeFriction;
                BleftWheel.sidewaysFriction = sidewaysFic;
                BrightWheel.sidewaysFriction = sidewaysFic;
            }

            // Lerping with Time.deltaTime as the factor moves the FOV a small fraction of the gap
            // each frame, so it changes smoothly.
            mainCam.fieldOfView = Mathf.Lerp(mainCam.fieldOfView, Mathf.Clamp(currentSpeed / MaxSpeed * 300, CameraFOVMin, CameraFOVMax), Time.deltaTime);
            if (!isGrounded)
            {
                // Tilt steers the car in the air: x rolls it around its forward axis and z pitches
                // it around its right axis. Strength is AirControl +
                // AirControlLevel*AirControlTuning, for example 25000 + 2*6500 = 38000.
                rigid.AddTorque(transform.forward * (AirControl + tuningStats.AirControlLevel * AirControlTuning) * -Acc.x);
                rigid.AddTorque(transform.right * (AirControl + tuningStats.AirControlLevel * AirControlTuning) * -Acc.z);
            }
            if (Nitro && GlobalVariables.NitroTank[GlobalVariables.CurrentCar] > 0)
            {
                // Sound starts only on the frame nitro begins, so it isn't restarted every frame.
                if (!NitroStateLast)
                {
                    NitroStateLast = true;
                    NitroSoundSource.Play();
                }
                if (!NitroParticles[0].activeInHierarchy)
                {
                    for (int i = 0; i < NitroParticles.Length; i++)
                    {
                        NitroParticles[i].SetActive(true);
                    }
                }
                // Nitro drains one unit per second of use. The tank is saved only once nitro
                // stops, through SetNitroTank in the else branch or when the car is held.
                GlobalVariables.NitroTank[GlobalVariables.CurrentCar] -= Time.deltaTime;
                if (isGrounded)
                {
                    leftWheel.motorTorque = maxTorque + NitroTorque + tuningStats.NitroLevel * NitroAccelerationTuning;
                    rightWheel.motorTorque = maxTorque + NitroTorque + tuningStats.NitroLevel * NitroAccelerationTuning;
                    BleftWheel.motorTorque = maxTorque + NitroTorque + tuningStats.NitroLevel * NitroAccelerationTuning;
                    BrightWheel.motorTorque = maxTorque + NitroTorque + tuningStats.NitroLevel * NitroAccelerationTuning;
                }
                mainCam.GetComponent<SmoothCarFollow>().LookBackwards = false;
            }
            else
            {
                // On the frame nitro ends, the drained tank is saved. After that, particles, sound
                // and motor torque are turned off.
                if (NitroStateLast)
                {
                    GlobalVariables.SetNitroTank();
                }

                NitroStateLast = false; 
                
                if (NitroParticles[0].activeInHierarchy)
                {
                    for (int i = 0; i < NitroParticles.Length; i++)
                    {
                        NitroParticles[i].SetActive(false);
                    }
                }
                leftWheel.motorTorque = 0;
                rightWheel.motorTorque = 0;
                BleftWheel.motorTorque = 0;
                BrightWheel.motorTorque = 0;

                NitroSoundSource.Stop();
            }
            if (!isGrounded)
            {
                // Air time adds to StuntTime each airborne frame, and the roll angle is captured
                // once for barrel-roll detection.
                DoingStunt(StuntType.AirTime);
                if (StartRotationz == 0)
                {
                    StartRotationz = transform.rotation.eulerAngles.z;
                }
            }
            else
            {
                // Landing pays the air-time coins and resets the roll tracking.
                HalfRoll = false;
                StartRotationz = 0;
                StuntFinished(StuntType.AirTime);
            }
            // Drift coins build up while grounded with the handbrake above speed 25, or while rear
            // grip is lost.
            if ((Handbrake && currentSpeed > 25 && isGrounded) || (WheelLostGrip && isGrounded))
            {
                DoingStunt(StuntType.Drift);
            }
            else
            {
                StuntFinished(StuntType.Drift);
            }
            // Mathf.DeltaAngle gives the signed shortest difference in -180..180. With
            // StartRotationz 10 and roll 195, it returns 175, which counts as a half roll. The
            // reference is then rebased, and a second half roll counts as one barrel roll.
            if (Mathf.DeltaAngle(transform.rotation.eulerAngles.z, StartRotationz) > 170)
            {
                if (!HalfRoll)
                {
                    HalfRoll = true;
                    StartRotationz = transform.rotation.eulerAngles.z;
                }
                else
                {
                    HalfRoll = false;
                    StartRotationz = transform.rotation.eulerAngles.z;
                    DoneOneTimeStunt(OneTimeStuntType.BarrelRoll);
                }
            }
        }

        Ray ray;
        RaycastHit groundHit;

        bool[] wheelIsGrounded = new bool[4];

		// Each wheel follows the same pattern. A ray of suspensionDistance + radius + 0.1 places
		// the mesh one radius above the hit point, keeping the collider's x and z. On a miss, the
		// mesh sits at the collider and the wheel counts as airborne. A second 5-unit ray, limited
		// by layermask, fills WheelRayhits.
		ray = new Ray(leftWheel.transform.position, -transform.up);
		Debug.DrawRay(ray.origin, ray.direction, Color.cyan);
		if (Physics.Raycast(ray, out groundHit, leftWheel.suspensionDistance + leftWheel.radius + 0.1f))
		{
			leftWheelMD.position = new Vector3(leftWheel.transform.position.x, groundHit.point.y + leftWheel.radius, leftWheel.transform.position.z);
            wheelIsGrounded[0] = true;
		}
		else
		{
			leftWheelMD.position = leftWheel.transform.position;
		}
        if (Physics.Raycast(ray, out groundHit, 5f, layermask))
        {
        	WheelRayhits[0] = groundHit;
        }

		ray = new Ray(rightWheel.transform.position, -transform.up);
		Debug.DrawRay(ray.origin, ray.direction, Color.cyan);
		if (Physics.Raycast(ray, out groundHit, rightWheel.suspensionDistance + rightWheel.radius + 0.1f))
		{
			rightWheelMD.position = new Vector3(rightWheel.transform.position.x, groundHit.point.y + rightWheel.radius, rightWheel.transform.position.z);
            wheelIsGrounded[1] = true;
		}
		else
		{
			rightWheelMD.position = rightWheel.transform.position;
		}
        if (Physics.Raycast(ray, out groundHit, 5f, layermask))
        {
        	WheelRayhits[1] = groundHit;
        }

		ray = new Ray(BleftWheel.transform.position, -transform.up);
		Debug.DrawRay(ray.origin, ray.direction, Color.cyan);
		if (Physics.Raycast(ray, out groundHit, BleftWheel.suspensionDistance + BleftWheel.radius + 0.1f))
		{
			BleftWheelMD.position = new Vector3(BleftWheel.transform.position.x, groundHit.point.y + BleftWheel.radius, BleftWheel.transform.position.z);
            wheelIsGrounded[2] = true;
		}
		else
		{
			BleftWheelMD.position = BleftWheel.transform.position;
		}
        if (Physics.Raycast(ray, out groundHit, 5f, layermask))
        {
        	WheelRayhits[2] = groundHit;
        }

		ray = new Ray(BrightWheel.transform.position, -transform.up);
		Debug.DrawRay(ray.origin, ray.direction, Color.cyan);
		if (Physics.Raycast(ray, out groundHit, BrightWheel.suspensionDistance + BrightWheel.radius + 0.1f))
		{
			BrightWheelMD.position = new Vector3(BrightWheel.transform.position.x, groundHit.point.y + BrightWheel.radius, BrightWheel.transform.position.z);
            wheelIsGrounded[3] = true;
		}
		else
		{
			BrightWheelMD.position = BrightWheel.transform.position;
		}
        if (Physics.Raycast(ray, out groundHit, 5f, layermask))
        {
        	WheelRayhits[3] = groundHit;
        }

        // A single wheel off the ground makes isGrounded false.
        isGrounded = true;
        for (int i = 0; i < wheelIsGrounded.Length; i++)
        {
            if (!wheelIsGrounded[i])
            {
                isGrounded = false;
                break;
            }
        }

        // Turns rpm into degrees this frame: 600 rpm at deltaTime 0.02 is 600/60*360*0.02 = 72
        // degrees.
        leftWheelMD.Rotate(-(leftWheel.rpm / 60) * 360 * Time.deltaTime, 0, 0);
		rightWheelMD.Rotate(-(rightWheel.rpm / 60) * 360 * Time.deltaTime, 0, 0);
        BleftWheelMD.Rotate((BleftWheel.rpm / 60) * 360 * Time.deltaTime, 0, 0);
        BrightWheelMD.Rotate((BrightWheel.rpm / 60) * 360 * Time.deltaTime, 0, 0);

        // Steering is 60 degrees times Acc.x, scaled by 1 - speed/topSpeed clamped to 0.4..1. At
        // top speed 130 and speed 65 the scale is 0.5, so the angle is 30*Acc.x. From speed 78
        // upward, the scale stays at 0.4.
        steerAngle = Mathf.Clamp(1 - currentSpeed / (MaxSpeed + tuningStats.TopSpeedLevel * TopSpeedTuning), 0.4f, 1f) * 60 * Acc.x;
        leftWheel.steerAngle = steerAngle;
        rightWheel.steerAngle = steerAngle;

        Vector3 steeringWheelRot = leftWheelMD.localEulerAngles;
        Vector3 steeringWheelRot2 = rightWheelMD.localEulerAngles;

        // Only y of the front meshes' local angles is replaced; x keeps the spin added by Rotate
        // above.
        steeringWheelRot.y = leftWheel.steerAngle - leftWheelMD.localEulerAngles.z - 180;
        steeringWheelRot2.y = rightWheel.steerAngle - rightWheelMD.localEulerAngles.z - 180;
        leftWheelMD.localEulerAngles = steeringWheelRot;
        rightWheelMD.localEulerAngles = steeringWheelRot2;

        // If currentSpeed is above every entry, no gear matches and currentGear keeps its previous
        // value.
        for (int i = 0; i < GearBox.Length; i++)
        {
            if (GearBox[i] > currentSpeed)
            {
                currentGear = i;
                break;
            }
        }
        // The gear's lower bound is the previous entry, or 0 in first gear. The top gear's upper
        // bound is raised by the top-speed tuning.
        if (currentGear == 0)
        {
            gearMin = 0;
        }
        else
        {
            gearMin = GearBox[currentGear - 1];
        }
        gearMax = GearBox[currentGear];
        if (currentGear == GearBox.Length - 1)
        {
            gearMax += tuningStats.TopSpeedLevel * TopSpeedTuning;
        }

        // Pitch is the fraction through the gear + 0.35 + 0.5 per gear. With GearBox {20, 40,
        // ...}, speed 30 is in gear 1: 0.5 + 0.35 + 0.5 = 1.35.
        carSoundsSource.pitch = ((currentSpeed - gearMin) / (gearMax - gearMin)) + 0.35f + (currentGear * 0.5f);
	}

    /// <summary>
    /// Clears SpawnNewSkidMark the first time it is called; later calls do nothing.
    /// </summary>
    void StartSkidMark()
    {
        if (SpawnNewSkidMark)
        {
            SpawnNewSkidMark = false;
        }
    }
    /// <summary>
    /// StuntTime grows by deltaTime*(multiplier + CoinMultiplierLevel), and the label shows the
    /// rounded value times CoinMultiplier. Two seconds of air at level 1 gives 12, shown as +600.
    /// StuntTime is shared by both types, so switching type keeps the time already built up.
    /// </summary>
    void DoingStunt(StuntType type)
    {
        float Multiplier = 0;
        string Type = string.Empty;
        switch (type)
        {
            case StuntType.AirTime:
                Multiplier = 5f;
                Type = "AirTime";
                DoingStuntType = StuntType.AirTime;
                break;
            case StuntType.Drift:
                Multiplier = 2.5f;
                Type = "Drift";
                DoingStuntType = StuntType.Drift;
                break;
        }
        StuntTime += Time.deltaTime * (Multiplier + tuningStats.CoinMultiplierLevel);
        StuntCoins = Type + ": +" + (Mathf.Round(StuntTime) * CoinMultiplier);
    }
    /// <summary>
    /// Pays at once, with no timer: a fixed amount plus a per-level bonus. A barrel roll at level 2
    /// pays 1200, labelled "BarrelRoll: + 1,200" (N0 uses the current culture's group separator).
    /// Coins are saved immediately, and the label goes to the in-game UI.
    /// </summary>
    void DoneOneTimeStunt(OneTimeStuntType type)
    {
        int Coins = 0;
        OneTimeStuntCoins = string.Empty;
        switch (type)
        {
            case OneTimeStuntType.BarrelRoll:
                Coins = 1000 + tuningStats.CoinMultiplierLevel * 100;
                OneTimeStuntCoins += "BarrelRoll: ";
                break;
            case OneTimeStuntType.Rampage:
                Coins = 500 + tuningStats.CoinMultiplierLevel * 50;
                OneTimeStuntCoins += "Rampage: ";
                break;
        }
        OneTimeStuntCoins += "+ " + Coins.ToString("N0");
        GlobalVariables.Coins += Coins;
        GlobalVariables.SetCoins();
        ingameUI.OneTimeStunt(OneTimeStuntCoins);
    }
    /// <summary>
    /// Update calls this for both types every frame. Only the call matching the last accumulated
    /// type pays, so landing into a drift pays the air time once and then starts building the
    /// drift.
    /// </summary>
    void StuntFinished(StuntType type)
    {
        if (type == DoingStuntType)
        {
            GlobalVariables.Coins = (int)(GlobalVariables.Coins + Mathf.Round(StuntTime) * CoinMultiplier);
            GlobalVariables.SetCoins();
            StuntTime = 0;
            StuntCoins = string.Empty;
        }
    }
    /// <summary>
    /// Public entry for awarding the Rampage one-time stunt.
    /// </summary>
    public void Rampage()
    {
        DoneOneTimeStunt(OneTimeStuntType.Rampage);
    }
    /// <summary>
    /// Fills hit1 to hit4 for the slip checks that run in the same Update.
    /// </summary>
    void GetGroundHit()
    {
        leftWheel.GetGroundHit(out hit1);
        rightWheel.GetGroundHit(out hit2);
        BleftWheel.GetGroundHit(out hit3);
        BrightWheel.GetGroundHit(out hit4);
    }
    /// <summary>
    /// Handbrake drift ends automatically after 0.8 s of nearly straight steering, or 0.15 s of it
    /// once neither front wheel slips sideways, when the brake is pressed, or when both rear wheels
    /// leave the ground.
    /// </summary>
    void CheckcanStillDrift()
    {
        if (leftWheel.steerAngle < 6 && leftWheel.steerAngle > -6 && rightWheel.steerAngle < 6 && rightWheel.steerAngle > -6 && Handbrake)
        {
            DriftTimer += Time.deltaTime;
        }
        else
        {
            DriftTimer = 0;
            DriftTimer2 = 0;
        }
        if (DriftTimer > 0.8)
        {
            Handbrake = false;
        }

        if (Handbrake && Brake)
        {
            Handbrake = false;
        }

        // Also refreshes hit3 and hit4. The handbrake ends only when both rear wheels are off the
        // ground.
        if (!BleftWheel.GetGroundHit(out hit3) && !BrightWheel.GetGroundHit(out hit4))
        {
            Handbrake = false;
        }
        // DriftTimer2 is zeroed above on every frame that isn't straight steering with the
        // handbrake held. So it builds across frames only while that condition also holds.
        if (hit1.sidewaysSlip > -0.35f && hit2.sidewaysSlip > -0.35f && hit1.sidewaysSlip < 0.35f && hit2.sidewaysSlip < 0.35f)
        {
            DriftTimer2 += Time.deltaTime;
        }
        else
        {
            DriftTimer2 = 0;
        }
        if (DriftTimer2 > 0.15)
        {
            Handbrake = false;
            DriftTimer2 = 0;
        }

    }
    /// <summary>
    /// Only the expected checkpoint counts, so reaching others out of order is ignored. With 4
    /// points, reaching index 3 wraps to 0, raises Laps to 1 and reports the lap to the
    /// MissionManager.
    /// </summary>
    public void AIPathPointReached(int checkpoint)
    {
        if (checkpoint == currentPathObject)
        {
            if (currentPathObject+1 < aIPath.PathObjects.Length)
            {
                currentPathObject++;
            }
            else
            {
                currentPathObject = 0;
                Laps++;
                missionManager.FinishedPath(Laps);
            }
        }
    }
    /// <summary>
    /// Must be called before PlaceOnTrack or AIPathPointReached, which both read aIPath.
    /// </summary>
    public void SetPath(AIPath path)
    {
        currentPathObject = 0;
        Laps = 0;
        aIPath = path;
    }
    void ToggleCollider(bool enabled)
    {
        Cube2.SetActive(enabled);
        Cube22.SetActive(enabled);
    }
    /// <summary>
    /// Places the car on the path point before currentPathObject, or the last point when it is 0,
    /// facing the next checkpoint with yaw only. With 5 points and index 0, the car starts at point
    /// 4 facing point 0. Only linear velocity is zeroed. The car stays translucent, with its own
    /// colliders off, while CheckCollision polls every 0.1 s, starting at once.
    /// </summary>
    public void PlaceOnTrack()
    {
        ToggleCollider(false);
        StopVehicle();
        Vector3 Rotation = Vector3.zero;
        if (currentPathObject != 0)
        {
            transform.position = aIPath.PathObjects[currentPathObject - 1].position;
            Rotation = Quaternion.LookRotation(aIPath.PathObjects[currentPathObject].position - aIPath.PathObjects[currentPathObject - 1].position).eulerAngles;
        }
        else
        {
            transform.position = aIPath.PathObjects[aIPath.PathObjects.Length - 1].position;
            Rotation = Quaternion.LookRotation(aIPath.PathObjects[currentPathObject].position - aIPath.PathObjects[aIPath.PathObjects.Length - 1].position).eulerAngles;
        }
        transform.localRotation = Quaternion.Euler(0, Rotation.y, 0);
        ChangeWheelMaterial(MatInvisibleTires);
        ChassiMeshRenderer.material = MatInvisibleChassi;
        InvokeRepeating("CheckCollision", 0f, .1f);
    }
    void SetWheelColliderLayer(int layer)
    {
        leftWheel.gameObject.layer = layer;
        rightWheel.gameObject.layer = layer;
        BleftWheel.gameObject.layer = layer;
        BrightWheel.gameObject.layer = layer;
    }
    /// <summary>
    /// Each vehicle collider within 5.5 units, other than the car's own, is moved to layer 10
    /// together with this car's wheel colliders and remembered. A collider found on several polls
    /// is added more than once, but each entry is reset the same way. The first poll that finds
    /// none restores the colliders, puts everything back on layer 0 (Unity's Default layer),
    /// restores opaque materials and stops polling.
    /// </summary>
    void CheckCollision()
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 5.5f);
        int hit = 0;
        foreach(Collider col in hitColliders)
        {
            if(col.tag.Equals("VehicleCollider") && col.transform != Cube2.transform && col.transform != Cube22.transform)
            {
                hit++;
                SetWheelColliderLayer(10);
                col.gameObject.layer = 10;
                ToDefaultLayer.Add(col.gameObject);
            }
        }
        if(hit == 0)
        {
            ToggleCollider(true);
            SetWheelColliderLayer(0);
            for(int i = 0; i < ToDefaultLayer.Count; i++)
            {
                ToDefaultLayer[i].layer = 0;
            }
            ToDefaultLayer = new List<GameObject>();
            ChangeWheelMaterial(MatTires);
            ChassiMeshRenderer.material = MatChassi;
            CancelInvoke("CheckCollision");
        }
    }
    /// <summary>
    /// Puts the same material on all four wheel meshes; switches between the shared tire material
    /// and the translucent one.
    /// </summary>
    void ChangeWheelMaterial(Material mat)
    {
        leftWheelMDMeshRenderer.material = mat;
        rightWheelMDMeshRenderer.material = mat;
        BleftWheelMDMeshRenderer.material = mat;
        BrightWheelMDMeshRenderer.material = mat;
    }
    public void StopVehicle()
    {
        rigid.velocity = Vector3.zero;
    }
    /// <summary>
    /// Call with true before false: the stored velocities are recorded only when pausing. While
    /// kinematic, the body ignores physics. On resume, the stored velocities are added back as
    /// instant velocity changes.
    /// </summary>
    public void PauseVehicle(bool state)
    {
        if (state)
        {
            pauseVelocity = rigid.velocity;
            pauseAngularVelocity = rigid.angularVelocity;
            rigid.isKinematic = true;
        }
        else
        {
            rigid.isKinematic = false;
            rigid.AddForce(pauseVelocity, ForceMode.VelocityChange);
            rigid.AddTorque(pauseAngularVelocity, ForceMode.VelocityChange);
        }
    }
    public void ParentCameraToVehicle()
    {
        // CameraRotationPoint is a child of the car, so the camera moves with the car from then
        // on.
        mainCam.transform.SetParent(CameraRotationPoint.transform);
    }
    /// <summary>
    /// Loudness comes from the mixer rather than the sources. Exposed parameters named
    /// CarSoundVolume and MasterVolume must exist. CarSoundVolume 0..1 maps to -80..20 dB (0.5
    /// gives -30), and Options.Volume maps to -80..0 dB (0.75 gives -20).
    /// </summary>
    public void SetVolume()
    {
        carSoundsSource.volume = 1;
        audioMixer.SetFloat("CarSoundVolume", Mathf.Lerp(-80f, 20f, CarSoundVolume));

        NitroSoundSource.volume = 1;
        audioMixer.SetFloat("MasterVolume", Mathf.Lerp(-80f, 0f, Options.Volume));
    }
}
