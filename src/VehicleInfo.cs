/*
 * Plain record of one vehicle snapshot: position, rotation, steering angle, drift state and two
 * skid mark flags, all set by its constructor.
 */
using UnityEngine;

public class VehicleInfo
{
    public bool isDrifting;
    public Vector3 pos;
    public Quaternion rot;
    public bool skid1, skid2;
    public float steerAngle;

    public VehicleInfo(Vector3 position, Quaternion rotation, float steer, bool drift, bool skidMark1, bool skidMark2)
    {
        pos = position;
        rot = rotation;
        steerAngle = steer;
        isDrifting = drift;
        skid1 = skidMark1;
        skid2 = skidMark2;
    }
}
