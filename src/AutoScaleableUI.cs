/*
 * Scales a UI element each frame with the screen width. The x and y scales are the width in
 * hundreds of pixels times SizeMultiplier, each capped by MaxScale. The anchored or local position
 * taken in Awake is written back every frame.
 */
using UnityEngine;

public class AutoScaleableUI : MonoBehaviour {

	public Vector2 Pos;
	public Vector2 SizeMultiplier = new Vector2(0.01f, 0.01f);
	public Vector2 MaxScale = new Vector2(1, 1);
	public bool anchoredPosition = true;

	void Awake ()
	{
		if(anchoredPosition)
		{
			Pos = gameObject.GetComponent<RectTransform> ().anchoredPosition;
		}else{
			Pos = gameObject.GetComponent<RectTransform> ().localPosition;
		}
	}

	void Update ()
	{
		Vector2 NewWH;

		// Screen.width / 100 is integer division, so the scale changes only in steps of 100
		// pixels. At both 1920 and 1999 pixels the factor is 19, which times 0.01 gives 0.19.
		if(Screen.width / 100 * SizeMultiplier.x > MaxScale.x)
		{
			NewWH.x = MaxScale.x;
		}else{
			NewWH.x = Screen.width / 100 * SizeMultiplier.x;
		}

		if(Screen.width / 100 * SizeMultiplier.y > MaxScale.y)
		{
			NewWH.y = MaxScale.y;
		}else{
			NewWH.y = Screen.width / 100 * SizeMultiplier.y;
		}

		// A z scale of 1 keeps the transform invertible, so UI raycasts still reach the element.
		gameObject.GetComponent<RectTransform> ().localScale = new Vector3 (NewWH.x, NewWH.y, 1);

		if(anchoredPosition)
		{
			gameObject.GetComponent<RectTransform> ().anchoredPosition = Pos;
		}else{
			gameObject.GetComponent<RectTransform> ().localPosition = Pos;
		}
	}
}
