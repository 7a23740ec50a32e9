/*
 * A trigger on one checkpoint that reports its AddTime bonus to the ActionScript_Checkpoints on
 * its parent when an object tagged Vehicle enters.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {

	public float AddTime;
	private ActionScript_Checkpoints actionScript_Checkpoint;

	void Start ()
	{
		// The parent must carry ActionScript_Checkpoints; that script parents each checkpoint copy
		// it creates under itself.
		actionScript_Checkpoint = transform.parent.GetComponent<ActionScript_Checkpoints> ();
	}

	void OnTriggerEnter (Collider other)
	{
		if(other.CompareTag ("Vehicle"))
		{
			actionScript_Checkpoint.ReachedCheckpoint (AddTime);
		}
	}
}
