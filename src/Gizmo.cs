using UnityEngine;

/// <summary>
/// Marks a mini map icon in the editor, sized like the icon.
/// </summary>
public class Gizmo : MonoBehaviour
{
	public float Size;
}
