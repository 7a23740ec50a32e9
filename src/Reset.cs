/*
 * At Start, remembers the object's transform and active state and registers it in
 * IngameUI.ResetGameObject, so ResetObject can later restore it according to objectType.
 */
using UnityEngine;

public class Reset : MonoBehaviour 
{
    private Vector3 Position;
    private Quaternion Rotation;
    bool active;
    public ObjectTypes objectType;
    public enum ObjectTypes { StaticObject, Rigidbody, ForcedRigidbody, NitroBottle }

	// Use this for initialization
	void Start () 
    {
        IngameUI.ResetGameObject.Add(gameObject);
        Position = transform.position;
        Rotation = transform.rotation;
        // Uses activeInHierarchy, so an object under an inactive parent at Start is remembered as
        // inactive.
        active = gameObject.activeInHierarchy;
	}

    public void ResetObject()
    {
        // StaticObject restores only the transform; Rigidbody also zeroes both velocities;
        // ForcedRigidbody additionally makes the body kinematic; NitroBottle restores only the
        // active state.
        switch (objectType)
        { 
            case ObjectTypes.StaticObject:
                transform.position = Position;
                transform.rotation = Rotation;
                break;
            case ObjectTypes.Rigidbody:
                gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
                gameObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                transform.position = Position;
                transform.rotation = Rotation;
                break;
            case ObjectTypes.ForcedRigidbody:
                gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
                gameObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                gameObject.GetComponent<Rigidbody>().isKinematic = true;
                transform.position = Position;
                transform.rotation = Rotation;
                break;
            case ObjectTypes.NitroBottle:
                gameObject.SetActive(active);
                break;
        }
    }

}
