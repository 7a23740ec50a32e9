/*
 * A trigger on one path point that sends its AIPath index to any entering collider tagged Vehicle
 * or AIVehicle.
 */
using UnityEngine;

public class AIPathObject : MonoBehaviour {

	[HideInInspector]
	public int Index;
	public bool Brake;
	public int kmh;
	public bool CanUseNitro;

	void OnTriggerEnter (Collider other)
	{
		if(other.CompareTag ("Vehicle") || other.CompareTag ("AIVehicle"))
		{
			// With DontRequireReceiver, a collider that has no AIPathPointReached handler is
			// passed over without an error.
			other.SendMessage ("AIPathPointReached", Index, SendMessageOptions.DontRequireReceiver);
		}
	}
}
