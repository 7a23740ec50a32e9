/*
 * Records the vehicle's pose, steering, grip and skid smoke every physics step, then plays that
 * list back. StartReplay stops recording through the shared isReplaying flag, hands control away
 * from driving and physics, and schedules PlayAnimation every 0.02 s. Each PlayAnimation call
 * writes one frame; after the last, it clears the list and calls StopReplay to restore control.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Replay : MonoBehaviour
{
    /// <summary>
    /// Static and public, so other scripts can read it; while true, FixedUpdate stops recording.
    /// </summary>
    public static bool isReplaying;

    int replayIndex;
    public List<VehicleInfo> vehicleInfo = new List<VehicleInfo>();

    private void FixedUpdate()
    {
        if (!isReplaying)
            vehicleInfo.Add(new VehicleInfo(VehicleManager.Vehicle.transform.position, VehicleManager.Vehicle.transform.rotation, VehicleManager.driving.steerAngle, Driving.WheelLostGrip, VehicleManager.driving.skidSmoke1, VehicleManager.driving.skidSmoke2));
    }

    public void StartReplay()
    {
        isReplaying = true;
        VehicleManager.driving.active = false;
        replayIndex = 0;
        // A kinematic body and disabled wheel colliders let recorded transforms be written without
        // physics pushing back.
        VehicleManager.Vehicle.GetComponent<Rigidbody>().isKinematic = true;
        Transform WheelCollidersTransform = VehicleManager.Vehicle.transform.FindChild("WheelColliders").transform;
        foreach (WheelCollider wcol in WheelCollidersTransform.GetComponentsInChildren<WheelCollider>())
        {
            wcol.enabled = false;
        }
        // Cancels any earlier playback schedule before starting again at frame 0.
        CancelInvoke();
        InvokeRepeating("PlayAnimation", 0, 0.02f);
    }

    public void StopReplay()
    {
        isReplaying = false;
        VehicleManager.driving.active = true;
        VehicleManager.Vehicle.GetComponent<Rigidbody>().isKinematic = false;
        Transform WheelCollidersTransform = VehicleManager.Vehicle.transform.FindChild("WheelColliders").transform;
        foreach (WheelCollider wcol in WheelCollidersTransform.GetComponentsInChildren<WheelCollider>())
        {
            wcol.enabled = true;
        }
    }

    void PlayAnimation()
    {
        VehicleManager.Vehicle.transform.position = vehicleInfo[replayIndex].pos;
        VehicleManager.Vehicle.transform.rotation = vehicleInfo[replayIndex].rot;
        VehicleManager.driving.steerAngle = vehicleInfo[replayIndex].steerAngle;
        Driving.WheelLostGrip = vehicleInfo[replayIndex].isDrifting;
        VehicleManager.driving.skidSmoke1 = vehicleInfo[replayIndex].skid1;
        VehicleManager.driving.skidSmoke2 = vehicleInfo[replayIndex].skid2;
        replayIndex++;

        // The recording is discarded after the last frame, so the next replay shows only what is
        // driven afterwards.
        if(replayIndex == vehicleInfo.Count)
        {
            CancelInvoke();
            vehicleInfo = new List<VehicleInfo>();
            StopReplay();
        }
    }
}
