/*
 * Spawns the current car at VehicleSpawn and publishes it through static fields that other
 * scripts, such as SkidMark, read.
 */
using UnityEngine;

public class VehicleManager : MonoBehaviour
{
    public Transform VehicleSpawn;
    public GameObject[] Vehicles = new GameObject[16];
    public static GameObject Vehicle;
    public static Driving driving;
    public static int VehiclesLength;

    private void Awake()
    {
        VehiclesLength = Vehicles.Length;
    }

    private void Start()
    {
        SpawnVehicle(GlobalVariables.CurrentCar);
    }

    private void SpawnVehicle(int VehicleIndex)
    {
        Vehicle = (GameObject) Instantiate(Vehicles[GlobalVariables.CurrentCar], VehicleSpawn.position,
            VehicleSpawn.rotation);
        driving = Vehicle.GetComponent<Driving>();
        // The camera target is set before SetDistanceHeightForced, which reads the target's
        // position to place the camera.
        SmoothCarFollow.target = Vehicle.transform;
        GetComponent<SmoothCarFollow>().SetDistanceHeightForced(Options.CameraHeight, Options.CameraDistance);
        Tuning.LoadTuningStats();
    }

    public void RespawnVehicle()
    {
        // Unity destroys the old car at the end of the frame, so both cars exist until then.
        Destroy(Vehicle);
        SpawnVehicle(GlobalVariables.CurrentCar);
    }
}
