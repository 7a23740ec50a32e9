/*
 * Checks the saved state the game loads: the defaults an empty save gives, and what
 * GlobalVariables.Load makes of values written through PlayerPrefs and PlayerPrefsX. TestScene has
 * already cleared the saves and loaded once, so the first test sees only defaults.
 */
using UnityEngine;
using Xunit;

public class SaveTests : TestScene
{
	[Fact]
	public void FreshSaveOwnsOnlyTheFirstCar ()
	{
		Assert.Equal (0, GlobalVariables.Coins);
		Assert.Equal (0, GlobalVariables.CurrentCar);
		Assert.Equal (1, GlobalVariables.BoughtCars[0]);
		Assert.Equal (0, GlobalVariables.BoughtCars[1]);
		Assert.Equal (0, GlobalVariables.Tuning[3].NitroLevel);
		Assert.Equal (Color.white, GlobalVariables.vehicleData[5].Paint);
	}

	[Fact]
	public void LoadReadsCoinsCarsAndTanks ()
	{
		PlayerPrefs.SetInt ("Coins", 1234);
		PlayerPrefs.SetInt ("CurrentCar", 2);
		PlayerPrefsX.SetIntArray ("BoughtCars", new[] { 0, 0, 1 });
		PlayerPrefs.SetFloat ("NitroTank2", 1.5f);
		PlayerPrefsX.SetIntArray ("Tuning2", new[] { 1, 2, 3 });
		GlobalVariables.Load ();
		Assert.Equal (1234, GlobalVariables.Coins);
		Assert.Equal (2, GlobalVariables.CurrentCar);
		// The save holds 0 for the first car, yet it loads as bought.
		Assert.Equal (new[] { 1, 0, 1 }, GlobalVariables.BoughtCars);
		Assert.Equal (1.5f, GlobalVariables.NitroTank[2]);
		// An older save of three levels is padded to seven and written back.
		Assert.Equal (3, GlobalVariables.Tuning[2].MassLevel);
		Assert.Equal (new[] { 1, 2, 3, 0, 0, 0, 0 }, PlayerPrefsX.GetIntArray ("Tuning2", 0, 7));
	}
}
