/*
 * Opens a garage door when the player's vehicle comes within 25 units, closes it after the vehicle
 * has stayed away, and hands the vehicle to a Garage scene. Entering the trigger stops driving;
 * once the vehicle has stood still long enough, this garage's ID and the current scene go into
 * GlobalVariables and the Garage scene loads. When play returns, Update moves the vehicle to
 * CarSpawn of the garage whose ID matches.
 */
using UnityEngine;

public class GarageObject : MonoBehaviour {
  public Animation GarageDoorAnim;  
	public Transform CarSpawn;
	public Transform GarageDoor;
	bool OpenedGarage;
	float GarageDoorCloseTimer;
	public int GarageID = -1;
	bool GarageTrigger;
	float GarageEnterTimer;

	MissionManager missionManager;

  void Awake()
  {
    // Reads the ninth character of the object name as one digit, so index 8 holding '3' gives ID
    // 3; a shorter name or a non-digit there throws.
    GarageID = int.Parse(gameObject.name.ToCharArray()[8].ToString());
  }

  void Start()
  {
    missionManager = GameObject.FindGameObjectWithTag("MissionManager").GetComponent<MissionManager>();
    IngameUI.ResetGameObject.Add(gameObject);
  }

  public void ResetObject()
  {
    GarageDoorAnim.Stop();
    GarageDoorAnim.Play("GarageDoorClosed");
  }

	void Update () {
	  // Clearing the flag makes this placement happen once, so the vehicle is not pinned to
	  // CarSpawn on later frames.
	  if(GlobalVariables.EnteredGarage && VehicleManager.Vehicle != null && GlobalVariables.EnteredGarageID == GarageID)
	  {
      VehicleManager.Vehicle.transform.position = CarSpawn.position;
      VehicleManager.Vehicle.transform.rotation = CarSpawn.rotation;
      GlobalVariables.EnteredGarage = false;
	  }
	  if(VehicleManager.Vehicle == null)
	    return;

	  float VehicleDistance = Vector3.Distance(transform.position, VehicleManager.Vehicle.transform.position);

	  if(VehicleDistance < 25 && !OpenedGarage && !missionManager.missionActive)
	  {
      GarageDoorAnim.Play("GarageDoorOpen");
      OpenedGarage = true;
	  }
	  // An active mission forces the door shut every frame, overriding the opening check above.
	  if(missionManager.missionActive)
	  {
	    GarageDoorAnim.Stop();
      GarageDoorAnim.Play("GarageDoorClosed");
      OpenedGarage = false;
      GarageDoorCloseTimer = 0;
	  }
	  if(OpenedGarage)
	  {
      if(VehicleDistance > 25)
      {
        GarageDoorCloseTimer += Time.deltaTime;

        // Distance time adds up across frames and is not reset when the vehicle comes back in
        // range.
        if(GarageDoorCloseTimer >= 2)
        {
          GarageDoorAnim.Play("GarageDoorClose");
          OpenedGarage = false;
          GarageDoorCloseTimer = 0;
        }
      }

	  }

	  if(GarageTrigger && VehicleManager.driving.kmh == 0)
		GarageEnterTimer += Time.deltaTime;

	  if(GarageTrigger && VehicleManager.driving.kmh == 0)
	  {
		// 0.7 seconds at exactly zero speed inside the trigger counts as parked.
		if(GarageEnterTimer >= 0.7f)
		{
			GarageTrigger = false;
			GlobalVariables.EnteredGarage = true;
			GlobalVariables.EnteredGarageID = GarageID;
			GlobalVariables.EnteredGarageScene = Application.loadedLevelName;
			GlobalVariables.LoadScene("Garage");
		}
	  }

	}


	void OnTriggerEnter(){
		VehicleManager.driving.active = false;
		GarageTrigger = true;
	}

  public void GarageDoorOpen()
  {
    GarageDoorAnim.Play("GarageDoorOpen");
    OpenedGarage = true;
  }
}
