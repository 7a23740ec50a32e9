/*
 * Shows the global coin count in this object's Text each frame, with group separators and no
 * decimals.
 */
using UnityEngine;
using UnityEngine.UI;

public class Coins : MonoBehaviour {

	void Update ()
	{
		gameObject.GetComponent<Text> ().text = GlobalVariables.Coins.ToString ("N0");
	}
}
