using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 29, 32-35: the trigger relay, the HUD helpers, scrolling and scaled surfaces, the
/// utilities and the editor aids.
/// </summary>
public class HudTests : TestScene
{
	static void Near (Vector3 expected, Vector3 actual) { Assert.True (expected == actual, "expected " + expected + ", got " + actual); }

	static T Ui<T> (string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject (name, typeof (RectTransform));
		if (parent != null) go.transform.SetParent (parent);
		return go.AddComponent<T> ();
	}

	static Collider Body (string tag)
	{
		GameObject go = new GameObject ("Body");
		go.tag = tag;
		return go.AddComponent<Collider> ();
	}

	[Fact]
	public void TriggerSendsItsMethodOnceForAFilteredTag ()
	{
		GameObject manager = new GameObject ("Pickups");
		manager.AddComponent<ObjectRespawnManager> ();
		GameObject[] children = new GameObject[6];
		for (int i = 0; i < 6; i++) {
			children[i] = new GameObject ("Pickup" + i);
			children[i].transform.SetParent (manager.transform);
			children[i].AddComponent<ObjectRespawn> ().manager = manager.GetComponent<ObjectRespawnManager> ();
			children[i].SetActive (i % 2 == 0);
		}
		Trigger trigger = new GameObject ("Zone").AddComponent<Trigger> ();
		trigger.Target = children[0];
		trigger.Method = "Respawn";
		trigger.TagFilter = new[] { "Vehicle", "Vehicle" };
		Engine.Frame ();

		trigger.SendMessage ("OnTriggerEnter", Body ("AIVehicle"));
		Assert.True (children[0].activeSelf);
		trigger.SendMessage ("OnTriggerEnter", Body ("Vehicle"));
		// Respawn hides the target and the manager shows one of the other hidden children (never
		// the last); a second send for the doubled tag would show one more.
		Assert.False (children[0].activeSelf);
		Assert.False (children[5].activeSelf);
		Assert.Equal (3, manager.transform.GetActiveChilds ());
	}

	[Fact]
	public void HudShowsCoinsAndFitsTheScreenWidth ()
	{
		GlobalVariables.Coins = 12345;
		Text coins = Ui<Text> ("Coins");
		coins.gameObject.AddComponent<Coins> ();
		Text label = Ui<Text> ("Label");
		label.gameObject.AddComponent<AutoResizeableText> ();
		AutoResizeableUI panel = Ui<AutoResizeableUI> ("Panel");
		AutoScaleableUI icon = Ui<AutoScaleableUI> ("Icon");
		icon.SizeMultiplier = new Vector2 (0.01f, 0.1f);
		RectTransform panelRect = (RectTransform)panel.transform;
		ProgressBar progress = Ui<ProgressBar> ("Progress");
		((RectTransform)progress.transform).sizeDelta = new Vector2 (200, 20);
		progress.Bar = (RectTransform)Ui<Image> ("Bar", progress.transform).transform;
		progress.Value = 0.25f;
		Engine.Frame ();

		Assert.Equal (12345.ToString ("N0"), coins.text);
		Assert.Equal (1280 / 30, label.fontSize);
		Assert.True (new Vector2 (250, 120) == panelRect.sizeDelta);
		Near (new Vector3 (0.12f, 1, 0), icon.transform.localScale);
		Near (new Vector3 (-150 - 200, -10, 20), progress.Bar.localPosition);

		// On a narrower screen the sizes follow the width below their maxima, and the positions
		// taken at Awake come back.
		Screen.SetResolution (600, 400, true);
		panelRect.anchoredPosition = new Vector2 (5, 5);
		GlobalVariables.Coins = 7;
		Engine.Frame ();
		Assert.Equal ("7", coins.text);
		Assert.Equal (20, label.fontSize);
		Assert.True (new Vector2 (150, 65) == panelRect.sizeDelta);
		Assert.True (new Vector2 (0, 0) == panelRect.anchoredPosition);
		Near (new Vector3 (0.06f, 0.6f, 0), icon.transform.localScale);
	}

	[Fact]
	public void TabbedViewShowsTheChosenPage ()
	{
		GameObject view = new GameObject ("Tabs", typeof (RectTransform));
		GameObject buttons = new GameObject ("Buttons", typeof (RectTransform));
		buttons.transform.SetParent (view.transform);
		Button[] tabs = new Button[3];
		GameObject[] pages = new GameObject[3];
		for (int i = 0; i < 3; i++) tabs[i] = Ui<Button> ("Tab" + i, buttons.transform);
		for (int i = 0; i < 3; i++) pages[i] = new GameObject ("Page" + i, typeof (RectTransform));
		foreach (GameObject page in pages) page.transform.SetParent (view.transform);
		TabbedView tabbedView = view.AddComponent<TabbedView> ();
		tabbedView.ActiveStartTab = 1;
		Engine.Frame ();
		Assert.Equal (new[] { false, true, false }, System.Array.ConvertAll (pages, p => p.activeSelf));
		Assert.False (tabs[1].interactable);

		tabs[2].onClick.Invoke ();
		Assert.Equal (new[] { false, false, true }, System.Array.ConvertAll (pages, p => p.activeSelf));
		Assert.Equal (new[] { true, true, false }, System.Array.ConvertAll (tabs, t => t.interactable));
		Assert.Equal (2, tabbedView.SelectedTab);
	}

	[Fact]
	public void TextTranslatorFollowsTheLanguage ()
	{
		Text text = Ui<Text> ("Title");
		TextTranslator onText = text.gameObject.AddComponent<TextTranslator> ();
		TextMesh mesh = new GameObject ("Sign").AddComponent<TextMesh> ();
		TextTranslator onMesh = mesh.gameObject.AddComponent<TextTranslator> ();
		onMesh.TextMesh = true;
		foreach (TextTranslator t in new[] { onText, onMesh }) {
			t.TextInEnglish = "Garage";
			t.TextInGerman = "Werkstatt";
		}
		Options.Language = 1;
		Engine.Frame ();
		Assert.Equal ("Werkstatt", text.text);
		Assert.Equal ("Werkstatt", mesh.text);
		Options.Language = 0;
		Engine.Frame ();
		Assert.Equal ("Garage", mesh.text);
		// Any other language leaves the text as it is.
		Options.Language = 2;
		text.text = "kept";
		Engine.Frame ();
		Assert.Equal ("kept", text.text);
	}

	[Fact]
	public void TouchButtonsSteerThroughTheHud ()
	{
		GameObject cam = new GameObject ("Main Camera", typeof (Camera));
		cam.tag = "MainCamera";
		IngameUI ingameUI = cam.AddComponent<IngameUI> ();
		TouchControlButton right = Ui<TouchControlButton> ("Right");
		TouchControlButton left = Ui<TouchControlButton> ("Left");
		right.ingameUI = left.ingameUI = ingameUI;
		left.SteerRight = false;
		right.OnPointerEnter (new PointerEventData ());
		Assert.Equal (1, IngameUI.Acc.x);
		right.OnPointerExit (new PointerEventData ());
		Assert.Equal (0, IngameUI.Acc.x);
		left.OnPointerEnter (new PointerEventData ());
		Assert.Equal (-1, IngameUI.Acc.x);
		left.OnPointerExit (new PointerEventData ());
		Assert.Equal (0, IngameUI.Acc.x);
	}

	[Fact]
	public void ColorPickerTesterPaintsWithThePickersColour ()
	{
		Material shared = new Material ((Shader)null);
		MeshRenderer car = new GameObject ("Car").AddComponent<MeshRenderer> ();
		car.sharedMaterial = shared;
		HSVPicker picker = Ui<HSVPicker> ("Picker");
		picker.currentColor = Color.cyan;
		ColorPickerTester tester = new GameObject ("Tester").AddComponent<ColorPickerTester> ();
		tester.renderer = car;
		tester.picker = picker;
		Engine.Frame ();
		Assert.Equal (Color.cyan, car.material.color);
		picker.MoveCursor (1, 1, false);
		Assert.Equal (Color.red, car.material.color);
		Assert.Equal (Color.white, shared.color);
	}

	[Fact]
	public void SurfacesScrollTileAndConfigure ()
	{
		GameObject road = new GameObject ("Road");
		road.transform.localScale = new Vector3 (4, 1, 8);
		MeshRenderer roadRenderer = road.AddComponent<MeshRenderer> ();
		roadRenderer.sharedMaterials = new[] { new Material ((Shader)null), new Material ((Shader)null) };
		ScrollTexture scroll = road.AddComponent<ScrollTexture> ();
		scroll.ScrollSpeedY = 2;
		ScrollTextureAdvanced advanced = road.AddComponent<ScrollTextureAdvanced> ();
		advanced.MaterialIndex = 1;
		advanced.ShaderTextureName = new[] { "_MainTex", "_DetailAlbedoMap" };
		advanced.ScrollSpeeds = new[] { new Vector2 (1, 0), new Vector2 (0, -3) };
		GameObject line = new GameObject ("Line");
		line.transform.SetParent (road.transform);
		line.AddComponent<MeshRenderer> ().sharedMaterial = new Material ((Shader)null);
		line.AddComponent<TextureUVScaler> ().UseParentScale = true;
		road.AddComponent<TextureUVScaler> ();
		road.AddComponent<Rigidbody> ().isKinematic = true;
		road.AddComponent<RigidbodyConfig> ().CenterOfMass = new Vector3 (0, -0.5f, 0.2f);
		GameObject smoke = new GameObject ("Smoke");
		smoke.AddComponent<DestroyTimer> ().Destroy (0.1f);
		Engine.Frames (3);

		// The last Update ran at time 0.04.
		Assert.True (new Vector2 (0.04f, 0.08f) == roadRenderer.materials[0].GetTextureOffset ("_MainTex"));
		Assert.True (new Vector2 (0.04f, 0) == roadRenderer.materials[1].GetTextureOffset ("_MainTex"));
		Assert.True (new Vector2 (0, -0.12f) == roadRenderer.materials[1].GetTextureOffset ("_DetailAlbedoMap"));
		Assert.True (new Vector2 (4, 1) == roadRenderer.materials[0].GetTextureScale ("_MainTex"));
		Assert.True (new Vector2 (4, 1) == line.GetComponent<MeshRenderer> ().material.GetTextureScale ("_MainTex"));
		Near (new Vector3 (0, -0.5f, 0.2f), road.GetComponent<Rigidbody> ().centerOfMass);
		Assert.True (smoke);
		Engine.Frames (3);
		Assert.False (smoke);
	}

	[Fact]
	public void UtilitiesFindTypesAndCountChildren ()
	{
		Assert.Equal (typeof (Driving), TypeUtility.FindType ("Driving"));
		Assert.Null (TypeUtility.FindType ("driving"));
		Assert.Equal (typeof (Driving), TypeUtility.FindType ("driving", false, true));
		Assert.Equal (typeof (Transform), TypeUtility.FindType ("UnityEngine.Transform", true));
		Assert.Equal (typeof (Text), TypeUtility.FindType ("unityengine.ui.text", true, true));
		Assert.Null (TypeUtility.FindType ("Transform", true));
		Assert.Null (TypeUtility.FindType (""));

		GameObject root = new GameObject ("Root");
		GameObject[] children = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			children[i] = new GameObject ("Child" + i);
			children[i].transform.SetParent (root.transform);
		}
		children[1].SetActive (false);
		Assert.Equal (2, root.transform.GetActiveChilds ());
		Assert.Equal (2, children[2].transform.GetChildIndex ());
		Assert.Equal (1, children[1].transform.GetChildIndex ());
		// Under an inactive parent no child counts as active.
		root.transform.SetParent (new GameObject ("Hidden").transform);
		root.transform.parent.gameObject.SetActive (false);
		Assert.Equal (0, root.transform.GetActiveChilds ());
	}

	[Fact]
	public void AIPathNumbersAndTurnsItsPoints ()
	{
		GameObject path = new GameObject ("Path");
		path.SetActive (false);
		AIPath aiPath = path.AddComponent<AIPath> ();
		Vector3[] points = { new Vector3 (0, 0, 0), new Vector3 (0, 0, 10), new Vector3 (10, 0, 10) };
		foreach (Vector3 point in points) {
			GameObject p = new GameObject ("Point");
			p.transform.position = point;
			p.AddComponent<AIPathObject> ().Index = -1;
			p.transform.SetParent (path.transform);
		}
		path.SetActive (true);
		Assert.Equal ("(2)", path.transform.GetChild (2).name);
		Assert.Equal (2, aiPath.PathObjects[2].GetComponent<AIPathObject> ().Index);

		path.SendMessage ("OnDrawGizmos");
		// Each point faces the previous one, the first faces the last.
		Near (new Vector3 (0, 0, -1), aiPath.PathObjects[1].forward);
		Near (new Vector3 (-1, 0, 0), aiPath.PathObjects[2].forward);
		Near (new Vector3 (1, 0, 1) / (float)System.Math.Sqrt (2), aiPath.PathObjects[0].forward);

		// A point added in the editor is taken in by the next gizmo pass; UpdateNames renames.
		GameObject added = new GameObject ("New");
		added.AddComponent<AIPathObject> ();
		added.transform.SetParent (path.transform);
		path.SendMessage ("OnDrawGizmos");
		Assert.Equal (4, aiPath.PathObjects.Length);
		Assert.Equal (3, added.GetComponent<AIPathObject> ().Index);
		added.name = "Renamed";
		aiPath.UpdateNames ();
		Assert.Equal ("(3)", added.name);
	}

	[Fact]
	public void StreetSnapPointsReadsTheVertexCountOnce ()
	{
		StreetSnapPoints.verteciesLength = 0;
		GameObject street = new GameObject ("Street");
		MeshFilter filter = street.AddComponent<MeshFilter> ();
		filter.sharedMesh = new Mesh { vertices = new Vector3[3] };
		StreetSnapPoints snap = street.AddComponent<StreetSnapPoints> ();
		street.SendMessage ("OnDrawGizmos");
		Assert.False (StreetSnapPoints.ShowGUI);
		Assert.Equal (0, StreetSnapPoints.verteciesLength);
		snap.FindPointIndex = true;
		street.SendMessage ("OnDrawGizmos");
		Assert.True (StreetSnapPoints.ShowGUI);
		Assert.Equal (3, StreetSnapPoints.verteciesLength);
		filter.sharedMesh = new Mesh { vertices = new Vector3[5] };
		street.SendMessage ("OnDrawGizmos");
		Assert.Equal (3, StreetSnapPoints.verteciesLength);
	}
}
