/*
 * Sets the Rigidbody's local center of mass to CenterOfMass once at Start.
 */
using UnityEngine;

public class RigidbodyConfig : MonoBehaviour 
{
    public Vector3 CenterOfMass = Vector3.zero;

	// Use this for initialization
	void Start () 
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        rb.centerOfMass = CenterOfMass;

	}
}
