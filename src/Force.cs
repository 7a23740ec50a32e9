using UnityEngine;

public class Force : MonoBehaviour {
	public float relativeVelocity = 30;
	public bool KeepVehicleVelocity;
	public bool RampageObject;
	
	void Start() {
		GetComponent<Rigidbody>().isKinematic = true;
	}
	
	void OnCollisionEnter(Collision coll) {
		// Only the first impact above the threshold frees the prop; once non-kinematic it never
		// re-triggers.
		if(GetComponent<Rigidbody>().isKinematic) {
			if(coll.relativeVelocity.magnitude > relativeVelocity) {
				gameObject.GetComponent<Rigidbody>().isKinematic = false;
				
				if(RampageObject) VehicleManager.driving.Rampage();
				
				if(KeepVehicleVelocity) {
					// The hit collider's parent must carry the vehicle Rigidbody. The prop stood still, so
					// the relative velocity is the vehicle's own, reversed.
					if(coll.collider.gameObject.CompareTag("VehicleCollider")) {
						coll.collider.transform.parent.GetComponent<Rigidbody>().velocity = -coll.relativeVelocity;
					}
				}
			}
		}
	}
}
