/*
 * Manages a pool of pickups as its children: it records which are active at start, restores that
 * state in ResetObject, and on request activates one random inactive child other than the
 * requester.
 */
using UnityEngine;

public class NitroPickupManager : MonoBehaviour {

    bool[] activeObjects;

    void Start() {

        activeObjects = new bool[transform.childCount];

        for (int i = 0; i < transform.childCount; i++) {
            activeObjects[i] = transform.GetChild(i).gameObject.activeInHierarchy;
        }

    }

    public void AttemtReSpawn(int ID) {

        int activeChilds = transform.GetActiveChilds();

        // A respawn happens only with at least two children inactive. Example: with 5 children, 3
        // active allows one, 4 active does not.
        if (activeChilds < transform.childCount - 1) {

            GameObject respawnObject;

            do {
                respawnObject = transform.GetChild(Random.Range(0, transform.childCount)).gameObject;
            }
            while (respawnObject.GetInstanceID() == ID || respawnObject.activeInHierarchy);

            respawnObject.SetActive(true);

        }

    }

    public void ResetObject() {

        for (int i = 0; i < activeObjects.Length; i++) {
            transform.GetChild(i).gameObject.SetActive(activeObjects[i]);
        }

    }

}
