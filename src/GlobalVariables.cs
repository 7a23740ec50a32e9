using UnityEngine;

/// <summary>
/// The game's saved state, shared by every scene. It is loaded once, the first time any of it is
/// used, together with the paint, tuning and option saves that nothing else loads at start.
/// </summary>
public static class GlobalVariables
{
	public static int Coins;
	public static int CurrentCar;
	public static int[] BoughtCars = new int[16];
	public static float[] NitroTank = new float[16];
	public static TuningStats[] Tuning = new TuningStats[16];
	public static VehicleData[] vehicleData = new VehicleData[16];
	public static float AccelerometerCalibrationZ;
	public static bool EnteredGarage;
	public static int EnteredGarageID;
	public static string EnteredGarageScene;

	public static string ProVersionLink {
		get { return "http://www.gamestudio.example/CrashCar_ProVersion"; }
	}

	static GlobalVariables ()
	{
		Load ();
	}

	public static void Load ()
	{
		GetCoins ();
		CurrentCar = PlayerPrefs.GetInt ("CurrentCar", 0);
		// Car 0 is always owned, so a fresh save has a car to drive.
		BoughtCars = PlayerPrefsX.GetIntArray ("BoughtCars", 0, 16);
		BoughtCars[0] = 1;
		for (int i = 0; i < NitroTank.Length; i++)
			NitroTank[i] = PlayerPrefs.GetFloat ("NitroTank" + i, 0);
		global::Tuning.LoadTuningStats ();
		VehicleData.LoadVehicleData ();
		Options.LoadOptions ();
		Options.SetOptionValues ();
	}

	public static void GetCoins ()
	{
		Coins = PlayerPrefs.GetInt ("Coins", 0);
	}

	public static void SetCoins ()
	{
		PlayerPrefs.SetInt ("Coins", Coins);
	}

	public static void SetCurrentCar ()
	{
		PlayerPrefs.SetInt ("CurrentCar", CurrentCar);
	}

	public static void SetBoughtCars ()
	{
		PlayerPrefsX.SetIntArray ("BoughtCars", BoughtCars);
	}

	public static void SetNitroTank ()
	{
		for (int i = 0; i < NitroTank.Length; i++)
			PlayerPrefs.SetFloat ("NitroTank" + i, NitroTank[i]);
	}

	public static void LoadScene (string name)
	{
		Application.LoadLevel (name);
	}
}
