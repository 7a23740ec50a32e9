using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ExampleTests : TestScene
{
	[Fact]
	public void CheckpointMissionFromTheStartZoneFinishesAndPaysByTimeLeft ()
	{
		MapScene.Build ();
		List<string> shown = new List<string> ();
		Program.Drive (shown.Add);

		Assert.Equal (new[] {
			"Coins: 0",
			"Start panel: Checkpoint Rush | Reach every checkpoint before the time runs out. | up to 1,500 Coins",
			"Countdown: 3",
			$"Checkpoints: 0/3  Time: {10:n2}",
			"Countdown: 2",
			"Countdown: 1",
			"Countdown: Go!",
			$"Checkpoints: 1/3  Time: {11.52:n2}  +{5:n1}",
			$"Checkpoints: 2/3  Time: {14.54:n2}  +{5:n1}",
			$"Finish panel: Time: {13.12:n2} sec | +{1000:n0} Coins",
			$"Coins: {1000:N0}",
		}, shown);
		// 13.12 s left is in the 10 s tier; the reward is kept in the save once the car drives on.
		Assert.Equal (1000, GlobalVariables.Coins);
		Assert.Equal (1000, PlayerPrefs.GetInt ("Coins", 0));
		// OK closed the panel and released the car; the mission's objects are gone, the zone is back.
		Assert.False (MapScene.MissionManager.FinishPanel);
		Assert.True (VehicleManager.driving.active);
		Assert.Equal (0, MapScene.MissionManager.transform.childCount);
		Assert.True (MapScene.StartZone.gameObject.activeInHierarchy);
	}
}
