using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The cursor dragged in the saturation/value box (its parent); HsvBoxSelector holds a reference to it.
/// A drag keeps it within the box and hands the picker 0..1 on each axis from the box's lower-left corner.
/// </summary>
public class HSVDragger : MonoBehaviour, IDragHandler
{
	public HSVPicker picker;

	public void OnDrag (PointerEventData eventData)
	{
		RectTransform box = (RectTransform)transform.parent;
		Rect area = box.rect;
		Vector3 local = box.InverseTransformPoint (eventData.position);
		float x = Mathf.Clamp (local.x, area.x, area.x + area.width);
		float y = Mathf.Clamp (local.y, area.y, area.y + area.height);
		transform.localPosition = new Vector3 (x, y, 0);
		picker.MoveCursor ((x - area.x) / area.width, (y - area.y) / area.height, false);
	}
}
