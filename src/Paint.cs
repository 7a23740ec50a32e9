/*
 * Runs a paint shop for the car shown in the garage. While open, it previews the picker's colour
 * and the metallic slider on the chassis material every frame. Buying is enabled only when the
 * player has enough coins and the preview differs from the saved paint. Buying stores the preview
 * in the vehicle data, saves it and charges ColorPrice. Leaving with unbought changes shows a
 * warning, and closing restores the saved look.
 */
using UnityEngine;
using UnityEngine.UI;

public class Paint : MonoBehaviour 
{
	public Garage garage;
	public GameObject PaintUIPanel;
	public GameObject Warning;
	
	bool active;
	
	public HSVPicker hsvPicker;
	public Slider MetallicSlider;
	
	public Button BuyButton;
	Text BuyButtonText;
	public int ColorPrice;
	
	Material CurrentVehicleMaterial;
	float CurrentMetallic;
	
	// Use this for initialization
	void Start () 
	{
		// The buy button's first child is expected to hold its label Text.
		BuyButtonText = BuyButton.transform.GetChild (0).GetComponent<Text> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Nothing is done until OpenPaintUI fetches the material, which is null before that.
		if (active == true)
		{
			BuyButtonText.text = ColorPrice.ToString ("n0");
			CurrentVehicleMaterial.color = hsvPicker.currentColor;
			CurrentVehicleMaterial.SetFloat ("_Metallic", MetallicSlider.value);
			CurrentVehicleMaterial.SetFloat ("_Glossiness", GlossinessFromMetallic (MetallicSlider.value));
			
			if (GlobalVariables.Coins >= ColorPrice)
			{
				// Buying is offered only when the colour or metallic differ from what is saved, so
				// the current paint can't be bought again.
				if (CurrentVehicleMaterial.color != GlobalVariables.vehicleData[GlobalVariables.CurrentCar].Paint || GlobalVariables.vehicleData[GlobalVariables.CurrentCar].Metallic != MetallicSlider.value)
				{
					BuyButton.interactable = true;
				}
				else
				{
					BuyButton.interactable = false;
				}
			}
			else
			{
				BuyButton.interactable = false;
			}
		}
	}
	
	public void OpenPaintUI ()
	{
		SetTuningUIActive (false);
		active = true;
		GetMaterials();
		// The picker is moved before the panel is shown, so the preview starts from the same
		// colour every time.
		hsvPicker.MoveCursor (1f, 1f, true);
		PaintUIPanel.SetActive (true);
	}
	
	public void ClosePaintUI ()
	{
		Warning.SetActive (false);
		SetTuningUIActive (true);
		PaintUIPanel.SetActive (false);
		// Restores the saved colour and metallic on the clone if the preview was not bought.
		if (CurrentVehicleMaterial.color != GlobalVariables.vehicleData[GlobalVariables.CurrentCar].Paint || GlobalVariables.vehicleData[GlobalVariables.CurrentCar].Metallic != MetallicSlider.value)
		{
			garage.VehicleClone.transform.GetChild (garage.VehicleClone.transform.childCount - 1).FindChild ("Chassis").GetComponent<MeshRenderer>().material.color = GlobalVariables.vehicleData[GlobalVariables.CurrentCar].Paint;
			CurrentVehicleMaterial.SetFloat ("_Metallic", GlobalVariables.vehicleData[GlobalVariables.CurrentCar].Metallic);
			CurrentVehicleMaterial.SetFloat ("_Glossiness", GlossinessFromMetallic (GlobalVariables.vehicleData[GlobalVariables.CurrentCar].Metallic));
		}
		active = false;
		// Resetting the hue slider and pointer makes the next opening start from the same picker
		// state.
		hsvPicker.hsvSlider.transform.GetChild (0).GetComponent<Slider>().value = 0f;
		hsvPicker.MovePointer (0f, true);
	}
	
	public void BuyPaint ()
	{
		GlobalVariables.vehicleData[GlobalVariables.CurrentCar].Paint = CurrentVehicleMaterial.color;
		GlobalVariables.vehicleData[GlobalVariables.CurrentCar].Metallic = MetallicSlider.value;
		VehicleData.SaveVehicleData (GlobalVariables.CurrentCar);
		GlobalVariables.Coins -= ColorPrice;
		GlobalVariables.SetCoins ();
		GetMaterials ();
	}
	
	public void Back ()
	{
		if (CurrentVehicleMaterial.color != GlobalVariables.vehicleData[GlobalVariables.CurrentCar].Paint || GlobalVariables.vehicleData[GlobalVariables.CurrentCar].Metallic != MetallicSlider.value)
		{
			Warning.SetActive (true);
		}
		else
		{
			ClosePaintUI ();
		}
	}
	
	public void CloseWarning ()
	{
		Warning.SetActive (false);
	}
	
	public static float GlossinessFromMetallic (float metallic) 
	{
		// Metallic 0.5 gives glossiness 0.85, and any metallic of 0.65 or more is capped at 1.
		return Mathf.Clamp(metallic + 0.35f, 0f, 1f);
	}
	
	void GetMaterials ()
	{
		// The clone's last child is taken as the vehicle model, and its Chassis renderer gets the
		// paint. Loading the saved metallic into the slider resets that part of the preview.
		CurrentVehicleMaterial = garage.VehicleClone.transform.GetChild (garage.VehicleClone.transform.childCount - 1).FindChild ("Chassis").GetComponent<MeshRenderer>().material;
		MetallicSlider.value = GlobalVariables.vehicleData[GlobalVariables.CurrentCar].Metallic;
	}
	
	void SetTuningUIActive (bool Active)
	{
		transform.GetComponent<Image>().enabled = Active;
		transform.GetComponent<ScrollRect>().content = transform.GetChild(0).GetComponent<RectTransform>();
		transform.GetChild(0).gameObject.SetActive (Active);
		// Hides every child between the first and the last; the last child keeps its state.
		for (int i = 1; i < transform.childCount - 1; i++)
		{
			transform.GetChild (i).gameObject.SetActive (false);
		}
		// Runs over every sibling after the parent's first child, hiding them while painting and
		// showing them again afterwards.
		for (int j = 0; j < transform.parent.childCount - 1; j++)
		{
			transform.parent.GetChild (j + 1).gameObject.SetActive (Active);
		}
	}
}
