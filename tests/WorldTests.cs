using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 24-31: pickups, respawning objects, the world reset, props, the world border, the mini
/// map and the replay.
/// </summary>
public class WorldTests : TestScene
{
	static void Near (Vector3 expected, Vector3 actual) { Assert.True (expected == actual, "expected " + expected + ", got " + actual); }

	[Fact]
	public void MiniMapIconsFollowTheirObjects ()
	{
		Sprite sprite = new Sprite ();
		GameObject truck = new GameObject ("Truck");
		truck.transform.position = new Vector3 (10, 2, 30);
		MiniMapIcon icon = truck.AddComponent<MiniMapIcon> ();
		icon.sprite = sprite;
		icon.Size = 2;
		icon.OrderInLayer = 3;
		icon.Static = false;
		GameObject house = new GameObject ("House");
		house.AddComponent<MiniMapIcon> ();
		Engine.Frame ();

		GameObject truckIcon = GameObject.Find ("TruckMiniMap_Icon");
		GameObject houseIcon = GameObject.Find ("HouseMiniMap_Icon");
		Near (new Vector3 (10, 580, 30), truckIcon.transform.position);
		Near (new Vector3 (10, 10, 10), truckIcon.transform.localScale);
		Assert.Equal (12, truckIcon.layer);
		Assert.Same (sprite, truckIcon.GetComponent<SpriteRenderer> ().sprite);
		Assert.Equal (3, truckIcon.GetComponent<SpriteRenderer> ().sortingOrder);
		Assert.Equal (2, truckIcon.GetComponent<Gizmo> ().Size);

		// A moving object's icon follows its position and heading; a static one stays.
		truck.transform.position = new Vector3 (-5, 0, 7);
		truck.transform.rotation = Quaternion.Euler (0, 90, 0);
		house.transform.position = new Vector3 (50, 0, 50);
		Engine.Frame ();
		Near (new Vector3 (-5, 580, 7), truckIcon.transform.position);
		Near (new Vector3 (1, 0, 0), truckIcon.transform.up);
		Near (new Vector3 (0, 580, 0), houseIcon.transform.position);

		truck.SetActive (false);
		Assert.False (truckIcon.activeSelf);
		truck.SetActive (true);
		Assert.True (truckIcon.activeSelf);
		Object.Destroy (truck);
		Engine.Frames (2);
		Assert.False (truckIcon);
		Assert.True (houseIcon);
	}

	[Fact]
	public void CollectedObjectsRespawnElsewhereAndMissionsHideThem ()
	{
		ObjectRespawnManager manager = new GameObject ("Coins").AddComponent<ObjectRespawnManager> ();
		GameObject[] coins = new GameObject[5];
		for (int i = 0; i < 5; i++) {
			coins[i] = new GameObject ("Coin" + i);
			coins[i].transform.SetParent (manager.transform);
			ObjectRespawn respawn = coins[i].AddComponent<ObjectRespawn> ();
			respawn.manager = manager;
			respawn.AllowedTags = new[] { "AIVehicle", "Vehicle" };
			coins[i].SetActive (i != 1 && i != 4);
		}
		GameObject car = new GameObject ("Car");
		car.tag = "Vehicle";
		Collider carCollider = car.AddComponent<Collider> ();
		Engine.Frame ();

		coins[0].SendMessage ("OnTriggerEnter", new GameObject ("Rock").AddComponent<Collider> ());
		Assert.True (coins[0].activeSelf);
		coins[0].SendMessage ("OnTriggerEnter", carCollider);
		// The only hidden coin the manager may pick (never the last) comes back.
		Assert.Equal (new[] { false, true, true, true, false }, System.Array.ConvertAll (coins, c => c.activeSelf));

		manager.DisableObjects ();
		Assert.Equal (0, manager.transform.GetActiveChilds ());
		manager.EnableObjects ();
		Assert.Equal (new[] { false, true, true, true, false }, System.Array.ConvertAll (coins, c => c.activeSelf));
	}
}
