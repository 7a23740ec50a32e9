/*
 * Keeps an ordered loop of waypoints built from this object's children. Each child is renamed to
 * its index in parentheses and that index is written into its AIPathObject. Awake builds the list
 * once, and the editor gizmo pass rebuilds it whenever the child count changes. The gizmo pass
 * then draws each point as a sphere and links neighbours, closing the loop from the last point
 * back to the first.
 */
using UnityEngine;

public class AIPath : MonoBehaviour {

	public Transform[] PathObjects = new Transform[1];

	void Awake ()
	{
		GetPathObjects ();
	}

	public void GetPathObjects ()
	{
		PathObjects = new Transform[transform.childCount];

		for(int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild (i).name = "(" + i + ")";
			PathObjects [i] = transform.GetChild (i);
			// Every child must carry an AIPathObject, because GetComponent here is used without a
			// null check.
			PathObjects [i].GetComponent<AIPathObject> ().Index = i;
		}
	}

	void OnDrawGizmos ()
	{
		if(transform.childCount != PathObjects.Length)
		{
			GetPathObjects ();
		}

		for(int i = 0; i < PathObjects.Length; i++)
		{				
			Gizmos.DrawWireSphere (PathObjects[i].position, 3);

			if(PathObjects.Length > 1) 
			{
				// Each point is turned to face the point before it, and the first point faces the
				// last one, which wraps the loop. Points that share a position with that neighbour
				// are skipped, since LookRotation of a zero vector has no direction.
				if(i == 0 && PathObjects[PathObjects.Length - 1].transform.position != PathObjects[i].transform.position)
				{
					PathObjects [i].transform.rotation = Quaternion.LookRotation (PathObjects [PathObjects.Length - 1].transform.position - PathObjects [i].transform.position);
				}

				if(i > 0 && PathObjects[i - 1].transform.position != PathObjects[i].transform.position)
				{
					PathObjects [i].transform.rotation = Quaternion.LookRotation (PathObjects [i - 1].transform.position - PathObjects [i].transform.position);
				}
			}
		}

		for(int i = 0; i < PathObjects.Length - 1; i++)
		{				
			Gizmos.DrawLine (PathObjects [i].position, PathObjects [i + 1].position);	
		}

		if(PathObjects.Length > 1)
		{
			// This segment closes the loop, so a path of three points draws three lines: 0-1, 1-2
			// and 0-2.
			Gizmos.DrawLine (PathObjects [0].position, PathObjects [PathObjects.Length - 1].position);
		}
	}

	public void UpdateNames ()
	{
		GetPathObjects ();

		for(int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild (i).name = "(" + i + ")";
		}
	}
}
