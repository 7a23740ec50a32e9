/*
 * An editor helper for finding a mesh vertex index. While FindPointIndex is set, the gizmo pass
 * draws a red line from this object's origin to the vertex at the static vertex index of its
 * shared mesh, and copies the flag into the static ShowGUI. The vertex count is read once into the
 * static verteciesLength and kept while it is nonzero, so all instances share it.
 */
using UnityEngine;

public class StreetSnapPoints : MonoBehaviour {

	public bool FindPointIndex;
	public static int vertex;
	public int StartVertex1 = 2;
	public int EndVertex1 = 18;
	public int StartPVertex2 = 129;
	public int EndVertex2 = 82;
	public static Vector3 StartPoint1 = Vector3.zero;
	public static Vector3 EndPoint1 = Vector3.zero;
	public static Vector3 StartPoint2 = Vector3.zero;
	public static Vector3 EndPoint2 = Vector3.zero;
	public static bool ShowGUI;
	public static int verteciesLength = 0;

	void OnDrawGizmos ()
	{
		ShowGUI = FindPointIndex;

		if(FindPointIndex)
		{
			if(verteciesLength == 0)
			{
				verteciesLength = gameObject.GetComponent<MeshFilter> ().sharedMesh.vertices.Length;
			}

			Gizmos.color = Color.red;
			// Only rotation and position are applied to the vertex, not scale.
			Gizmos.DrawLine (transform.position, transform.rotation * gameObject.GetComponent<MeshFilter> ().sharedMesh.vertices[vertex] + transform.position);
		}
	}
}
