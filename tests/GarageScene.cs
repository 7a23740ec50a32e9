using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The garage scene as its file would hold it: the platform (Garage), car models and real cars
/// (car i: price i x 1000, top speed 100 + 10 x i) and the options panel under an inactive prefab
/// root, the garage UI, the tuning panel (Tuning, Paint, HSVPicker), the store and the ads.
/// </summary>
public class GarageScene
{
	public Garage Garage;
	public Tuning Tuning;
	public Paint Paint;
	public GameObject GarageUI;
	public Store Store;
	public StorePanel StorePanel;
	public GarageAds Ads;

	// The options panel the garage has opened.
	public Options Options { get { return Garage.CanvasTransform.FindChild ("OptionsPanel(Clone)").GetComponent<Options> (); } }

	public GarageScene ()
	{
		Transform prefabs = new GameObject ("Prefabs").transform;
		prefabs.gameObject.SetActive (false);
		Transform canvas = UI ("Canvas", null).transform;
		Garage = new GameObject ("Platform").AddComponent<Garage> ();
		for (int i = 0; i < 16; i++) {
			GameObject model = Child ("Car" + i, prefabs);
			Child ("Chassis", Child ("Body", model.transform).transform, typeof (MeshRenderer))
				.GetComponent<MeshRenderer> ().sharedMaterial = new Material (Shader.Find ("Standard"));
			Garage.Vehicles[i] = model;
			Garage.RealVehicles[i] = Child ("RealCar" + i, prefabs, typeof (Driving)).GetComponent<Driving> ();
			Garage.RealVehicles[i].MaxSpeed = 100 + 10 * i;
			Garage.CarPrices[i] = 1000 * i;
		}
		Garage.StatsMax = new[] { 400, 20000, 10, 50000, 100000 };
		Garage.grayscale = new GameObject ("Main Camera", typeof (Grayscale)).GetComponent<Grayscale> ();
		Garage.PlatformCamera = new GameObject ("PlatformCamera");
		Garage.CanvasTransform = canvas;
		Garage.SceneLabel = UI ("SceneLabel", canvas, typeof (Text)).GetComponent<Text> ();
		Garage.Coins = UI ("Coins", canvas);
		Garage.PlayStoreButton = UI ("PlayStore", canvas);
		Garage.OptionsBack = UI ("OptionsBack", canvas);
		Garage.OptionsBack.SetActive (false);
		GarageUI = UI ("GarageUI", canvas);
		Garage.GarageUIs = new[] { GarageUI };
		Fill (Garage, GarageUI.transform);
		Garage.LockImage.gameObject.AddComponent<Animation> ();
		Garage.LockImage.gameObject.AddComponent<CanvasGroup> ();
		UI ("Price", Garage.LockImage.transform, typeof (Text));

		GameObject options = UI ("OptionsPanel", prefabs);
		Fill (options.AddComponent<Options> (), options.transform);
		Garage.OptionsPanelPrefab = (RectTransform)options.transform;

		// The tuning panel: the scroll view (Paint) with the tuning list, then the paint panel.
		GameObject tuningPanel = UI ("TuningPanel", canvas);
		tuningPanel.SetActive (false);
		Garage.TuningPanel = tuningPanel;
		Tuning = tuningPanel.AddComponent<Tuning> ();
		Tuning.garage = Garage;
		Tuning.AddValueText = new Text[7];
		Tuning.TuningMaxLevel = new[] { 5, 5, 5, 5, 5, 5, 5 };
		Tuning.TuningPrices = new[] { 100, 500, 100, 100, 100, 100, 200 };
		GameObject scrollView = UI ("ScrollView", tuningPanel.transform, typeof (Image), typeof (ScrollRect), typeof (Paint));
		Fill (Tuning, UI ("TuningList", scrollView.transform).transform);
		Paint = scrollView.GetComponent<Paint> ();
		Paint.garage = Garage;
		Paint.ColorPrice = 500;
		Paint.PaintUIPanel = UI ("PaintUI", tuningPanel.transform);
		Paint.hsvPicker = UI ("Picker", Paint.PaintUIPanel.transform, typeof (HSVPicker)).GetComponent<HSVPicker> ();
		Paint.hsvPicker.hsvSlider = UI ("HueSlider", Paint.hsvPicker.transform);
		UI ("Slider", Paint.hsvPicker.hsvSlider.transform, typeof (Slider));
		// The saturation/value box, 200 x 100 around (300, 400) on the screen, and its cursor.
		GameObject box = UI ("SVBox", Paint.hsvPicker.transform);
		((RectTransform)box.transform).sizeDelta = new Vector2 (200, 100);
		box.transform.position = new Vector3 (300, 400, 0);
		Paint.hsvPicker.dragger = UI ("Cursor", box.transform, typeof (HSVDragger)).GetComponent<HSVDragger> ();
		Paint.hsvPicker.dragger.picker = Paint.hsvPicker;
		Paint.Warning = UI ("Warning", Paint.PaintUIPanel.transform);
		Paint.Warning.SetActive (false);
		Fill (Paint, Paint.PaintUIPanel.transform);
		Paint.PaintUIPanel.SetActive (false);

		GameObject store = UI ("Store", canvas, typeof (Store), typeof (StorePanel));
		Store = store.GetComponent<Store> ();
		StorePanel = store.GetComponent<StorePanel> ();
		for (int i = 0; i < 4; i++)
			StorePanel.StoreLists[i] = (RectTransform)UI ("List" + i, store.transform).transform;
		Fill (StorePanel, store.transform);
		Ads = new GameObject ("Ads").AddComponent<GarageAds> ();
	}

	public static GameObject Child (string name, Transform parent, params Type[] components)
	{
		GameObject child = new GameObject (name, components);
		child.transform.SetParent (parent);
		return child;
	}

	static GameObject UI (string name, Transform parent, params Type[] components)
	{
		return Child (name, parent, components.Prepend (typeof (RectTransform)).ToArray ());
	}

	// Links every empty UI field and array slot of a script to a widget of its own under parent, as
	// the inspector links the scene's widgets; a button gets its label, a progress bar its bar.
	static void Fill (Component script, Transform parent)
	{
		foreach (FieldInfo field in script.GetType ().GetFields ()) {
			Type type = field.FieldType.IsArray ? field.FieldType.GetElementType () : field.FieldType;
			if (type.Namespace != "UnityEngine.UI" && type != typeof (ProgressBar)) continue;
			Array slots = field.FieldType.IsArray ? (Array)field.GetValue (script) : null;
			if (slots == null && field.GetValue (script) == null) field.SetValue (script, Widget (type, field.Name, parent));
			for (int i = 0; slots != null && i < slots.Length; i++)
				slots.SetValue (Widget (type, field.Name + i, parent), i);
		}
	}

	static Component Widget (Type type, string name, Transform parent)
	{
		GameObject widget = UI (name, parent, type);
		if (type == typeof (Button)) UI ("Label", widget.transform, typeof (Text));
		if (type == typeof (ProgressBar)) widget.GetComponent<ProgressBar> ().Bar = (RectTransform)UI ("Bar", widget.transform).transform;
		return widget.GetComponents<Component> ()[1];
	}
}
