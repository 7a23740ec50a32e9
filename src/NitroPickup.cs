/*
 * Handles a nitro pickup trigger. A touching vehicle gains nitro: the player's per-car tank is
 * capped by the tuned maximum, and an AI's tank by its own maximum. The pickup then plays a sound,
 * may ask NitroPickupManager to activate another pickup, and deactivates its parent object.
 */
using UnityEngine;

public class NitroPickup : MonoBehaviour {

    public AudioClip CollectSound;
    public float Nitro = 1;
    public bool AttemtRespawn = true;
    Camera mainCam;
    NitroPickupManager manager;

    void Start() {

        mainCam = Camera.main;

        if (AttemtRespawn) {
            // The manager is looked up only when respawning is enabled, so a scene without it
            // works if AttemtRespawn is off.
            manager = GameObject.FindGameObjectWithTag("NitroPickupManager").GetComponent<NitroPickupManager>();
        }

    }

    void OnTriggerEnter(Collider other) {

        if (other.tag == "Vehicle") {

            GlobalVariables.NitroTank[GlobalVariables.CurrentCar] += Nitro;
            // The cap is the base maximum plus tuning per nitro level. Example: a max of 10, level
            // 2 and a tuning step of 2.5 give a cap of 15.
            GlobalVariables.NitroTank[GlobalVariables.CurrentCar] = Mathf.Clamp(GlobalVariables.NitroTank[GlobalVariables.CurrentCar], 0, VehicleManager.driving.NitroTankMax + (VehicleManager.driving.tuningStats.NitroLevel * VehicleManager.driving.NitroTankTuning));

            GlobalVariables.SetNitroTank();

            Respawn();

        }
        else if (other.tag == "AIVehicle") {

            DrivingAI driving = other.GetComponent<DrivingAI>();

            // Example: a tank at 9.5 with a max of 10 and Nitro 1 is set to exactly 10.
            if (driving.NitroTank + Nitro <= driving.NitroTankMax) {
                driving.NitroTank += Nitro;
            }
            else {
                driving.NitroTank = driving.NitroTankMax;
            }

            Respawn();

        }

    }

    void Respawn() {

        mainCam.GetComponent<AudioSource>().PlayOneShot(CollectSound, 0.15f * Options.Volume);

        if (AttemtRespawn) {
            // The ID of the parent is passed because the parent, not this object, is the manager's
            // child that gets deactivated.
            manager.AttemtReSpawn(transform.parent.gameObject.GetInstanceID());
        }

        transform.parent.gameObject.SetActive(false);

    }

}
