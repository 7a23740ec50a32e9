/*
 * At Awake, sends the main camera's output into a render texture and shows that texture on a UI
 * Image through the given material.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraDisplay : MonoBehaviour {

	public RenderTexture MainCameraTexture;
	public Material MainCameraTextureMaterial;
	public Image MainCameraDisplay;

	void Awake ()
	{
		Camera.main.targetTexture = MainCameraTexture;
		MainCameraTextureMaterial.mainTexture = MainCameraTexture;
		MainCameraDisplay.material = MainCameraTextureMaterial;
	}
}
