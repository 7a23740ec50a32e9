/*
 * Destroy deactivates the game object after the given number of seconds, which hides it rather
 * than destroying it.
 */
using UnityEngine;

public class DestroySkidMark : MonoBehaviour {

	public void Destroy (float time)
	{
		Invoke ("DestroyGameObject", time);
	}

	void DestroyGameObject ()
	{
		gameObject.SetActive (false);
	}
}
