using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class Garage : MonoBehaviour {

	public GameObject[] Vehicles = new GameObject[16];
	public Driving[] RealVehicles = new Driving[16];
	public int TurnSpeed = 6;
	public int Vehicle = 1;
	public int[] CarPrices = new int[16];
	public Grayscale grayscale;
	public GameObject PlayStoreButton;
	
	Vector2 touchDeltaPosition;
	
	public Image LockImage;
	public Button BackButton;
	public Button BuyButton;
	public Button TuningButton;
	public RectTransform OptionsPanelPrefab;
	public ProgressBar[] VehicleStatsBars = new ProgressBar[5];
	public Text[] VehicleStatsValues = new Text[5];
	public GameObject OptionsBack;
	public Transform CanvasTransform;
	public GameObject PlatformCamera;
	public GameObject Coins;
	public Text SceneLabel;
	public GameObject[] GarageUIs = new GameObject[1];

	[HideInInspector]
	public GameObject VehicleClone;
	public GameObject TuningPanel;

	int[] tuningStats;
	GameObject OptionsPanel;
	bool inGarage = true; //Not in garage = can't change cars

	public int[] StatsMax = new int[5];
	
	void Start() {
		Tuning.LoadTuningStats();
		Vehicle = GlobalVariables.CurrentCar;
		SetCar ();
	}
	
	void Update() {

		#if UNITY_EDITOR
		if(Input.GetKey(KeyCode.F1)) {
			GlobalVariables.Coins += 1000;
			GlobalVariables.SetCoins();
		}
		if(Input.GetKey(KeyCode.F2)) {
			GlobalVariables.Coins -= 1000;
			GlobalVariables.SetCoins();
		}
		#endif
		
		transform.Rotate(Vector3.back * touchDeltaPosition.x * Time.deltaTime * TurnSpeed);

		if(inGarage) {
			if(CarPrices[Vehicle] > GlobalVariables.Coins || Vehicle >= 3) {
				BuyButton.interactable = false;
			}else{
				BuyButton.interactable = true;
			}
			
			if(GlobalVariables.BoughtCars[Vehicle] == 1 && Vehicle <= 3) {
				BuyButton.gameObject.SetActive(false);
				BackButton.interactable = true;
				TuningButton.gameObject.SetActive(true);
			}else{
				BuyButton.gameObject.SetActive(true);
				LockImage.gameObject.SetActive(true);
				BackButton.interactable = false;
				TuningButton.gameObject.SetActive(false);
			}

			if(Vehicle >= 3) {
				grayscale.enabled = true;
				PlayStoreButton.SetActive(true);
				LockImage.transform.GetChild(0).GetComponent<Text>().text = "Pro Version";
			}else{
				grayscale.enabled = false;
				PlayStoreButton.SetActive(false);
			}
		}

		if(!BuyButton.gameObject.activeInHierarchy && !LockImage.GetComponent<Animation>().IsPlaying("Unlock")) {
			LockImage.gameObject.SetActive(false);
		}
	}
	
	void InstantiateCar(GameObject CarPrefab) {
		Destroy(VehicleClone);
		VehicleClone = (GameObject)Instantiate(CarPrefab, CarPrefab.transform.position, CarPrefab.transform.rotation);
		VehicleClone.transform.GetChild(VehicleClone.transform.childCount-1).FindChild("Chassis").GetComponent<MeshRenderer>().material.color = GlobalVariables.vehicleData[Vehicle].Paint;
		VehicleClone.transform.GetChild(VehicleClone.transform.childCount-1).FindChild("Chassis").GetComponent<MeshRenderer>().material.SetFloat("_Metallic", GlobalVariables.vehicleData[Vehicle].Metallic);
		VehicleClone.transform.GetChild(VehicleClone.transform.childCount-1).FindChild("Chassis").GetComponent<MeshRenderer>().material.SetFloat("_Glossiness", Paint.GlossinessFromMetallic(GlobalVariables.vehicleData[Vehicle].Metallic));
		touchDeltaPosition.x = 0;
		VehicleClone.transform.parent = transform;
		CarPrefab = null;
	}
	
	public void VehicleAdd() {
		Vehicle ++;
		if(Vehicle == Vehicles.Length) Vehicle  -= Vehicles.Length;
		SetCar ();
	}

	public void VehicleSubtract() {
		Vehicle --;
		if(Vehicle == -1) Vehicle  = Vehicles.Length-1;
		SetCar ();
	}

	void SetCar() {
		if(GlobalVariables.BoughtCars[Vehicle] == 1) {
			GlobalVariables.CurrentCar = Vehicle;
		}

		tuningStats = Tuning.IntArrayFromTuningStats(Vehicle);

		InstantiateCar(Vehicles[Vehicle]);
		LockImage.GetComponent<Animation>().Stop();
		LockImage.GetComponent<CanvasGroup>().alpha = 1;
		LockImage.rectTransform.localScale = Vector3.one;
		LockImage.transform.GetChild(0).GetComponent<Text>().text = CarPrices[Vehicle].ToString("n0");
		SaveCurrentCar();

		VehicleStatsBars[0].Value = (RealVehicles[Vehicle].MaxSpeed+RealVehicles[Vehicle].TopSpeedTuning*tuningStats[0])/StatsMax[0];
		VehicleStatsBars[1].Value = (RealVehicles[Vehicle].maxTorque+RealVehicles[Vehicle].AccelerationTuning*tuningStats[1]+RealVehicles[Vehicle].MassTuning*tuningStats[2])/StatsMax[1];
		VehicleStatsBars[2].Value = (float)tuningStats[3]/StatsMax[2];
		VehicleStatsBars[3].Value = (RealVehicles[Vehicle].maxBrakeTorque+RealVehicles[Vehicle].BrakesTuning*tuningStats[4])/StatsMax[3];
		VehicleStatsBars[4].Value = (RealVehicles[Vehicle].AirControl+RealVehicles[Vehicle].AirControlTuning*tuningStats[5])/StatsMax[4];

		VehicleStatsValues[0].text = (RealVehicles[Vehicle].MaxSpeed+RealVehicles[Vehicle].TopSpeedTuning*tuningStats[0]).ToString("n0");
		VehicleStatsValues[1].text = (RealVehicles[Vehicle].maxTorque+RealVehicles[Vehicle].AccelerationTuning*tuningStats[1]+RealVehicles[Vehicle].MassTuning*tuningStats[2]).ToString("n0");
		VehicleStatsValues[2].text = tuningStats[3].ToString("n0");
		VehicleStatsValues[3].text = (RealVehicles[Vehicle].maxBrakeTorque+RealVehicles[Vehicle].BrakesTuning*tuningStats[4]).ToString("n0");
		VehicleStatsValues[4].text = (RealVehicles[Vehicle].AirControl+RealVehicles[Vehicle].AirControlTuning*tuningStats[5]).ToString("n0");
	}
	
	public void BuyCar() {
		GlobalVariables.Coins -= CarPrices[Vehicle];
		GlobalVariables.BoughtCars[Vehicle] = 1;
		LockImage.GetComponent<Animation>().Play("Unlock");
		BuyButton.gameObject.SetActive(false);
		TuningButton.gameObject.SetActive(true);
		GlobalVariables.CurrentCar = Vehicle;
		Save ();
	}
	
	public void TouchRotation() {
		if(Input.touchCount > 0) {
			if(Input.GetTouch(0).phase == TouchPhase.Moved) {
				touchDeltaPosition = Input.GetTouch(0).deltaPosition;
			}
		}
	}
	
	public void GoBack() {
		if(GlobalVariables.EnteredGarage) {
			GlobalVariables.LoadScene(GlobalVariables.EnteredGarageScene);
		}else{
			GlobalVariables.LoadScene(PlayerPrefs.GetString("CurrentMap", "GreenMountain"));
		}
	}

	public void OpenTuningPanel() {
		TuningPanel.SetActive(true);
		SetGarageUIActive(false);
		inGarage = false;
		SceneLabel.text = "Tuning";
	}

	public void CloseTuningPanel() {
		TuningPanel.SetActive(false);
		SetGarageUIActive(true);
		inGarage = true;
		SceneLabel.text = "Garage";
		Tuning.LoadTuningStats();
		SetCar();
	}

	public void OpenOptions() {
		OptionsPanel =  (GameObject)Instantiate(OptionsPanelPrefab.gameObject, Vector3.zero, Quaternion.identity);
		OptionsPanel.transform.SetParent(CanvasTransform);
		RectTransform rt = OptionsPanel.GetComponent<RectTransform>();
		rt.localScale = Vector3.one;
		rt.anchoredPosition = OptionsPanelPrefab.anchoredPosition;
		rt.sizeDelta = OptionsPanelPrefab.sizeDelta;
		
		inGarage = false;
		OptionsBack.SetActive(true);
		SetGarageUIActive(false);
		SetGarageActive(false);
	}

	public void CloseOptions() {
		Destroy(OptionsPanel);
		inGarage = true;
		OptionsBack.SetActive(false);
		SetGarageUIActive(true);
		SetGarageActive(true);
	}

	#if UNITY_ANDROID || UNITY_IPHONE || UNITY_WP8
	public void OpenPlayStore() {
		Application.OpenURL(GlobalVariables.ProVersionLink);
	}
	#endif

	void SetGarageUIActive(bool active) {
		for(int i = 0; i < GarageUIs.Length; i++) {
			GarageUIs[i].SetActive(active);
		}
	}

	void SetGarageActive(bool active) {
		PlatformCamera.SetActive(active);
		Coins.SetActive(active);
		SceneLabel.gameObject.SetActive(active);
	}

	void SaveCurrentCar() {
		GlobalVariables.SetCurrentCar();
	}
	
	void Save() {
		GlobalVariables.SetCurrentCar();
		GlobalVariables.SetBoughtCars();
		GlobalVariables.SetCoins();
	}
}
