/*
 * Holds game settings in static fields that other code can read, stores them in PlayerPrefs and
 * drives an options menu. Start loads the saved values, then fills the button labels, sliders and
 * toggles from them. Each UI handler updates its static field and writes it to PlayerPrefs at
 * once; the cycling buttons also refresh the labels. SetOptionValues applies quality and
 * resolution without the menu, so LoadOptions must have filled the fields before it runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class Options : MonoBehaviour {
	
	public static int Language;
	public static int Quality;
	public static float Volume = 1f;
	/// <summary>
	/// 350 is only seen before LoadOptions runs, since a missing saved value there falls back to
	/// 300.
	/// </summary>
	public static int RenderDistance = 350;
	/// <summary>
	/// Stored as 1 for on and 0 for off to match the PlayerPrefs int; DisplayFPS uses the same
	/// encoding.
	/// </summary>
	public static int RotateCamera = 1;
	/// <summary>
	/// 0, 1 and 2 map to 720x405, 1280x720 and 1920x1080 in both OnClickResolution and
	/// SetOptionValues.
	/// </summary>
	public static int Resolution = 1;
	public static float CameraHeight = 3.5f;
	public static float CameraDistance = 10f;
	public static int DisplayFPS = 0;
	public static int ControlMode = 0;

	public Text LanguageButtonText;
	public Text QualityButtonText;
	public Text VolumeText;
	public Text RenderDistanceText;
	public Text ResolutionButtonText;
	public Text CameraHeightText;
	public Text CameraDistanceText;
	public Text ControlModeButtonText;
	
	public Slider VolumeSlider;
	public Slider RenderDistanceSlider;
	public Slider CameraHeightSlider;
	public Slider CameraDistanceSlider;
	
	public Toggle RotateCameraToggle;
	public Toggle DisplayFPSToggle;

	
	private void Start () {
		LoadOptions ();
		RefreshLanguage ();
		// SetSliderValues calls each change handler itself, so the text labels show the loaded
		// values and each value is written back to PlayerPrefs.
		SetSliderValues ();
		SetToggleValues ();
	}
	
	/// <summary>
	/// A key's fallback is used when nothing has been saved under it; a first launch gives Quality
	/// 1, Language 0, Volume 1 and RenderDistance 300.
	/// </summary>
	public static void LoadOptions () {
		Quality = PlayerPrefs.GetInt ("Quality", 1);
		Language = PlayerPrefs.GetInt ("Language", 0);
		Volume = PlayerPrefs.GetFloat ("Volume", 1f);
		Resolution = PlayerPrefs.GetInt ("Resolution", 1);
		RenderDistance = PlayerPrefs.GetInt ("RenderDistance", 300);
		RotateCamera = PlayerPrefs.GetInt ("RotateCamera", 1);
		CameraHeight = PlayerPrefs.GetFloat ("CameraHeight", 3.5f);
		CameraDistance = PlayerPrefs.GetFloat ("CameraDistance", 10f);
		DisplayFPS = PlayerPrefs.GetInt ("DisplayFPS", 0);
		ControlMode = PlayerPrefs.GetInt ("ControlMode", 0);
	}
	
	private void SetSliderValues () {
		// A Unity slider clamps to its own min and max, so the handler that follows reads the
		// clamped value back into the static field.
		VolumeSlider.value = Options.Volume;
		OnVolumeChange ();
		RenderDistanceSlider.value = Options.RenderDistance;
		OnRenderDistanceChange ();
		CameraHeightSlider.value = Options.CameraHeight;
		OnCameraHeightChange ();
		CameraDistanceSlider.value = Options.CameraDistance;
		OnCameraDistanceChange ();
	}

	private void SetToggleValues () {
		if (Options.RotateCamera == 1) {
			RotateCameraToggle.isOn = true;
		} else {
			RotateCameraToggle.isOn = false;
		}
		if (Options.DisplayFPS == 1) {
			DisplayFPSToggle.isOn = true;
		} else {
			DisplayFPSToggle.isOn = false;
		}
	}
	
	/// <summary>
	/// Language picks the label set, 0 for English and 1 for German, and the inner switches set the
	/// quality, resolution and control-mode labels. A value outside the listed cases leaves that
	/// label unchanged.
	/// </summary>
	private void RefreshLanguage () {
		switch (Options.Language) {
		case 0:
			LanguageButtonText.text = "English";
			switch (Options.Quality) {
			case 0:
				QualityButtonText.text = "Fastest";
				break;
			case 1:
				QualityButtonText.text = "Good";
				break;
			case 2:
				QualityButtonText.text = "Perfect";
				break;
			}	
			
			switch (Options.Resolution) {
			case 0:
				ResolutionButtonText.text = "Small";
				break;
			case 1:
				ResolutionButtonText.text = "Normal";
				break;
			case 2:
				ResolutionButtonText.text = "High";
				break;
			}
			
			switch (Options.ControlMode) {
			case 0:
				ControlModeButtonText.text = "Tilt";
				break;
			case 1:
				ControlModeButtonText.text = "Touch";
				break;
			}
			break;
		case 1:
			LanguageButtonText.text = "Deutsch";
			switch (Options.Quality) {
			case 0:
				QualityButtonText.text = "Schnell";
				break;
			case 1:
				QualityButtonText.text = "Gut";
				break;
			case 2:
				QualityButtonText.text = "Perfekt";
				break;
			}	
			
			switch (Options.Resolution) {
			case 0:
				ResolutionButtonText.text = "Klein";
				break;
			case 1:
				ResolutionButtonText.text = "Normal";
				break;
			case 2:
				ResolutionButtonText.text = "Hoch";
				break;
			}			
			
			switch (Options.ControlMode) {
			case 0:
				ControlModeButtonText.text = "Neigung";
				break;
			case 1:
				ControlModeButtonText.text = "Touch";
				break;
			}
			break;
		}
	}
	
	/// <summary>
	/// Flips between the two languages, then saves and relabels; a stored value other than 0 or 1
	/// stays as it is.
	/// </summary>
	public void OnClickLanguage () {
		switch (Options.Language) {
		case 0:
			Options.Language = 1;
			break;
		case 1:
			Options.Language = 0;
			break;
		}
		PlayerPrefs.SetInt ("Language", Options.Language);
		RefreshLanguage ();
	}
	/// <summary>
	/// Cycles 0 to 1 to 2 and back to 0; the true argument lets Unity apply expensive changes such
	/// as anti-aliasing right away.
	/// </summary>
	public void OnClickQuality () {
		switch (Options.Quality) {
		case 0:
			Options.Quality = 1;
			break;
		case 1:
			Options.Quality = 2;
			break;
		case 2:
			Options.Quality = 0;
			break;
		}
		QualitySettings.SetQualityLevel (Options.Quality, true);
		PlayerPrefs.SetInt ("Quality", Options.Quality);
		RefreshLanguage ();
	}
	public void OnVolumeChange () {
		// n2 shows two decimals, so 0.5 shows as 0.50.
		VolumeText.text = VolumeSlider.value.ToString ("n2");
		Options.Volume = VolumeSlider.value;
		PlayerPrefs.SetFloat ("Volume", Options.Volume);
	}
	public void OnRenderDistanceChange () {
		// The cast truncates, so 349.8 becomes 349 in both the label and the saved int.
		RenderDistanceText.text = ((int)RenderDistanceSlider.value).ToString ();
		Options.RenderDistance = (int)RenderDistanceSlider.value;
		PlayerPrefs.SetInt ("RenderDistance", Options.RenderDistance);
	}
	
	public void OnRotateCameraToggleChange () {
		if (RotateCameraToggle.isOn) {
			Options.RotateCamera = 1;
		} else {
			Options.RotateCamera = 0;
		}
		PlayerPrefs.SetInt ("RotateCamera", Options.RotateCamera);
	}
	
	/// <summary>
	/// Cycles Small to Normal to High and back to Small, applying the matching fullscreen size
	/// straight away.
	/// </summary>
	public void OnClickResolution () {
		switch (Options.Resolution) {
		case 0:
			Resolution = 1;
			Screen.SetResolution (1280, 720, true);
			break;
		case 1:
			Resolution = 2;
			Screen.SetResolution (1920, 1080, true);
			break;
		case 2:
			Resolution = 0;
			Screen.SetResolution (720, 405, true);
			break;
		}
		PlayerPrefs.SetInt ("Resolution", Resolution);
		RefreshLanguage ();
	}
	
	/// <summary>
	/// Static so it can run without an Options instance; a Resolution outside 0 to 2 leaves the
	/// screen size unchanged.
	/// </summary>
	public static void SetOptionValues () {
		QualitySettings.SetQualityLevel (Options.Quality, true);

		switch (Resolution) {
		case 0:
			Screen.SetResolution (720, 405, true);
			break;
		case 1:
			Screen.SetResolution (1280, 720, true);
			break;
		case 2:
			Screen.SetResolution (1920, 1080, true);
			break;
		}
	}
	
	public void OnCameraHeightChange () {
		// n1 rounds only the label, so 3.46 shows as 3.5 while the full value is stored.
		CameraHeightText.text = CameraHeightSlider.value.ToString ("n1");
		Options.CameraHeight = CameraHeightSlider.value;
		PlayerPrefs.SetFloat ("CameraHeight", Options.CameraHeight);
	}
	
	public void SetDefaultCameraHeight () {
		// Matches the LoadOptions fallback; calling the handler keeps the label, the field and
		// PlayerPrefs in step.
		CameraHeightSlider.value = 3.5f;
		OnCameraHeightChange ();
	}
	
	public void OnCameraDistanceChange () {
		CameraDistanceText.text = CameraDistanceSlider.value.ToString ("n1");
		Options.CameraDistance = CameraDistanceSlider.value;
		PlayerPrefs.SetFloat ("CameraDistance", Options.CameraDistance);
	}
	
	public void SetDefaultCameraDistance () {
		// Same as the height reset, using the 10 fallback.
		CameraDistanceSlider.value = 10f;
		OnCameraDistanceChange ();
	}
	
	public void OnDisplayFPSToggleChange () {
		if (DisplayFPSToggle.isOn) {
			Options.DisplayFPS = 1;
		} else {
			Options.DisplayFPS = 0;
		}
		PlayerPrefs.SetInt ("DisplayFPS", Options.DisplayFPS);
	}
	
	public void ShowNewFeaturesVote () {
		// These three methods hand a link to the platform's handler; the two mail links fill in a
		// subject.
		Application.OpenURL ("http://www.gamestudio.example/CrashCar_newFeaturesVote");
	}
	
	public void ReportABug () {
		Application.OpenURL ("mailto:support@gamestudio.example?subject=Bug Report - Crash Car");
	}
	
	public void SuggestAFeature () {
		Application.OpenURL ("mailto:support@gamestudio.example?subject=Feature Suggestion - Crash Car");
	}
	
	/// <summary>
	/// Toggles between tilt (0) and touch (1), then saves and relabels.
	/// </summary>
	public void OnClickControlMode () {
		switch (Options.ControlMode) {
		case 0:
			Options.ControlMode = 1;
			break;
		case 1:
			Options.ControlMode = 0;
			break;
		}
		PlayerPrefs.SetInt ("ControlMode", Options.ControlMode);
		RefreshLanguage ();
	}
}
