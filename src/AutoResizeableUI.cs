/*
 * Resizes a UI rect each frame from the screen width. Width and height are a sixth of the screen
 * width times SizeMultiplier, each capped by MaxSize. The position captured in Awake, anchored or
 * local as chosen, is written back after every resize.
 */
using UnityEngine;

public class AutoResizeableUI : MonoBehaviour {

	enum Direction
	{
		UpperLeft, Up, UpperRight, Right, DownRight, Down, DownLeft, Left
	}

	public Vector2 Pos;
	public Vector2 SizeMultiplier = new Vector2 (1.5f, 0.65f);
	public Vector2 MaxSize = new Vector2 (250, 120);
	public bool anchoredPosition = true;

	void Awake ()
	{
		if(anchoredPosition)
		{
			// Pos is read only once here, so Update overwrites any later move of the rect made by
			// other code.
			Pos = gameObject.GetComponent<RectTransform> ().anchoredPosition;
		}else{
			Pos = gameObject.GetComponent<RectTransform> ().localPosition;
		}
	}

	void Update ()
	{
		Vector2 NewWH;

		// Screen.width / 6 is integer division done before the float multiply. At 900 pixels, 150
		// times 1.5 gives a width of 225, under the 250 cap, and 150 times 0.65 gives a height of
		// 97.5.
		if(Screen.width / 6 * SizeMultiplier.x > MaxSize.x)
		{
			NewWH.x = MaxSize.x;
		}else{
			NewWH.x = Screen.width / 6 * SizeMultiplier.x;
		}

		if(Screen.width / 6 * SizeMultiplier.y > MaxSize.y)
		{
			NewWH.y = MaxSize.y;
		}else{
			NewWH.y = Screen.width / 6 * SizeMultiplier.y;
		}

		gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (NewWH.x, NewWH.y);


		if(anchoredPosition)
		{
			gameObject.GetComponent<RectTransform> ().anchoredPosition = Pos;
		}else{
			gameObject.GetComponent<RectTransform> ().localPosition = Pos;
		}
	}
}
