/*
 * Each frame, sets this object's Text font size to a thirtieth of the screen width times
 * SizeMultiplier, capped at MaxSize.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoResizeableText : MonoBehaviour {

	public int SizeMultiplier = 1;
	public int MaxSize = 45;

	void Start ()
	{
		
	}

	void Update ()
	{
		int NewSize;

		// This is integer division: at 1280 pixels wide with a multiplier of 1, 1280/30 gives 42,
		// which is under the cap of 45.
		if(Screen.width / 30 * SizeMultiplier > MaxSize)
		{
			NewSize = MaxSize;
		}else{
			NewSize = Screen.width / 30 * SizeMultiplier;
		}

		gameObject.GetComponent<Text> ().fontSize = NewSize;
	}
}
