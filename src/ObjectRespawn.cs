/*
 * Hides a respawnable object when a collider with an allowed tag touches it, or when Respawn is
 * called. It then asks its manager to activate another object, passing its own instance ID.
 */
using UnityEngine;

public class ObjectRespawn : MonoBehaviour {

    public ObjectRespawnManager manager;
    public bool RespawnOnTriggerEnter = true;
    public string[] AllowedTags = new string[1];

    void OnTriggerEnter(Collider other) {

        for (int i = 0; i < AllowedTags.Length; i++) {

            // Each allowed tag is checked in turn; setting RespawnOnTriggerEnter to false turns
            // off only this trigger path.
            if (RespawnOnTriggerEnter && other.CompareTag(AllowedTags[i])) {

                gameObject.SetActive(false);
                manager.AttemtReSpawn(gameObject.GetInstanceID());

            }

        }

    }

    public void Respawn() {

        gameObject.SetActive(false);
        manager.AttemtReSpawn(gameObject.GetInstanceID());

    }

}
