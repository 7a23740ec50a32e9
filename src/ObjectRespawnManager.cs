/*
 * Keeps a pool of child objects filled by turning a random inactive child back on, skipping the
 * given instance. It can also switch every child off and later restore each one's saved state, so
 * DisableObjects must run before EnableObjects.
 */
using UnityEngine;

public class ObjectRespawnManager : MonoBehaviour {

	private bool[] activeObjects;
	
	public void AttemtReSpawn (int ID) {
		int activeChilds = transform.GetActiveChilds ();
		// With 10 children, a respawn happens only while GetActiveChilds returns fewer than 8.
		if (activeChilds < transform.childCount - 2) {
			GameObject respawnObject;
			do {
				// Random.Range with int bounds excludes the max, so childCount lets every child be
				// picked.
				respawnObject = transform.GetChild (Random.Range (0, transform.childCount)).gameObject;
			} while (respawnObject.GetInstanceID () == ID || respawnObject.activeInHierarchy);
			respawnObject.SetActive (true);
		}
	}
	
	public void DisableObjects () {
		activeObjects = new bool[transform.childCount];
		for (int i = 0; i < transform.childCount; i++) {
			activeObjects[i] = transform.GetChild(i).gameObject.activeInHierarchy;
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	public void EnableObjects () {
		for (int i = 0; i < transform.childCount; i++) {
			// Indexes line up only while the child count and order are the same as when
			// DisableObjects ran.
			transform.GetChild(i).gameObject.SetActive(activeObjects[i]);
		}
	}
}
