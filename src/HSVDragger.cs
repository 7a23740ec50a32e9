using UnityEngine;

/// <summary>
/// The cursor dragged in the saturation/value box; HsvBoxSelector holds a reference to it.
/// </summary>
public class HSVDragger : MonoBehaviour
{
}
