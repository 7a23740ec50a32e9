using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Colour picker: a hue slider it follows each frame (MovePointer) and a saturation/value box
/// (MoveCursor), each 0..1.
/// </summary>
public class HSVPicker : MonoBehaviour
{
	public HSVSliderEvent onValueChanged = new HSVSliderEvent ();
	/// <summary>
	/// Its first child holds the hue Slider.
	/// </summary>
	public GameObject hsvSlider;
	/// <summary>
	/// The cursor inside the saturation/value box.
	/// </summary>
	public HSVDragger dragger;
	public Color currentColor = Color.white;

	float hue, saturation, value = 1;

	void Update ()
	{
		MovePointer (hsvSlider.transform.GetChild (0).GetComponent<Slider> ().value, false);
	}

	public void MovePointer (float newPos, bool updateInputs)
	{
		hue = newPos;
		if (updateInputs)
			hsvSlider.transform.GetChild (0).GetComponent<Slider> ().value = newPos;
		UpdateColor ();
	}

	public void MoveCursor (float posX, float posY, bool updateInputs)
	{
		saturation = posX;
		value = posY;
		if (updateInputs) {
			Rect box = ((RectTransform)dragger.transform.parent).rect;
			dragger.transform.localPosition = new Vector3 (box.x + posX * box.width, box.y + posY * box.height, 0);
		}
		UpdateColor ();
	}

	void UpdateColor ()
	{
		float h = (hue % 1f) * 6f;
		int sector = (int)h;
		float f = h - sector;
		float p = value * (1 - saturation), q = value * (1 - saturation * f), t = value * (1 - saturation * (1 - f));
		Color color;
		switch (sector) {
		case 0: color = new Color (value, t, p); break;
		case 1: color = new Color (q, value, p); break;
		case 2: color = new Color (p, value, t); break;
		case 3: color = new Color (p, q, value); break;
		case 4: color = new Color (t, p, value); break;
		default: color = new Color (value, p, q); break;
		}
		if (color == currentColor)
			return;
		currentColor = color;
		onValueChanged.Invoke (color);
	}
}
