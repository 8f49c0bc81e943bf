/*
 * Drives level 1 frame by frame at 60 per second through the Play helpers, then checks outcomes
 * through positions, GameMaster counters, Explode and Hands objects and material alpha. Each test
 * calls Play.Level first, which boots the game again and reseeds Random.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PhysicsTests {

	/// <summary>Runs frames until the named object is gone; returns the change of power in that frame.</summary>
	static int UntilGone(string name, GameMaster master) {
		// Stops after 600 frames (ten seconds). Power is read before each frame, so the result is
		// only the change in the frame where the object vanished.
		for (int i = 0; i < 600 && Play.Shown(name); i++) {
			int power = master.power;
			Play.Wait(1 / 60f);
			if (!Play.Shown(name)) return master.power - power;
		}
		// Assert.Fail throws, so the return only satisfies the compiler.
		Assert.Fail(name + " is still there");
		return 0;
	}

	[Fact]
	public void Villagers_land_hop_outwards_are_lost_at_walls_captured_in_the_zone_and_hide_no_prop() {
		GameMaster master = Play.Level(1);
		GameObject villager = Play.Spawn("Villager1", new Vector3(300, 300, 256));
		Play.Wait(0.8f);
		Assert.InRange(villager.transform.position.y, 50, 70);
		// It stands on the terrain, whose top is at 0, and hops.
		Play.Wait(0.4f);
		float low = 99, high = 0;
		// Samples 180 frames (three seconds) so the range covers several hops.
		for (int i = 0; i < 180; i++) {
			Play.Wait(1 / 60f);
			low = System.Math.Min(low, villager.transform.position.y);
			high = System.Math.Max(high, villager.transform.position.y);
		}
		// The lowest height, 2, is where it rests between hops.
		Assert.Equal(2, low, 0.05f);
		Assert.InRange(high, 3, 10);
		Assert.InRange(villager.transform.position.x, 310, 400);
		Assert.Equal(256, villager.transform.position.z, 0.5f);

		int lost = master.lostVillagers;
		Play.Spawn("Villager2", new Vector3(505, 8, 256)).name = "Doomed";
		// Spawned at x 505, it is lost at the wall, and power drops by 10 to 11 in that frame.
		Assert.InRange(UntilGone("Doomed", master), -11, -10);
		Assert.Equal(lost + 1, master.lostVillagers);
		Explode burst = Object.FindObjectsOfType<Explode>().Last();
		Assert.Equal("ExploderRed(Clone)", burst.gameObject.name);
		// Waiting 3.45 seconds and then 0.1 more means the burst must disappear within that last
		// 0.1-second window.
		Play.Wait(3.45f);
		Assert.Contains(burst, Object.FindObjectsOfType<Explode>());
		Play.Wait(0.1f);
		Assert.DoesNotContain(burst, Object.FindObjectsOfType<Explode>());

		int captured = master.capturedVillagers;
		Play.Spawn("Villager3", new Vector3(180, 40, 330)).name = "Lucky";
		Assert.InRange(UntilGone("Lucky", master), 9, 10);
		Assert.Equal(captured + 1, master.capturedVillagers);
		Assert.Equal("ExploderGreen(Clone)", Object.FindObjectsOfType<Explode>().Last().gameObject.name);

		// This child of Generator turns half transparent while a villager is near, stays that way
		// 0.2 seconds after the villager is destroyed, and is opaque again 0.4 seconds after.
		Material large = GameObject.Find("Generator").transform.GetChild(5).GetComponent<Renderer>().material;
		Assert.Equal(1, large.color.a);
		GameObject watcher = Play.Spawn("Villager4", new Vector3(300, 8, 210));
		Play.Wait(0.1f);
		Assert.Equal(0.5f, large.color.a);
		Object.Destroy(watcher);
		Play.Wait(0.2f);
		Assert.Equal(0.5f, large.color.a);
		Play.Wait(0.2f);
		Assert.Equal(1, large.color.a);
	}

	[Fact]
	public void A_long_drag_spawns_a_pusher_that_shoves_villagers_to_its_end_and_goes() {
		Play.Level(1);
		// An 8-unit drag is too short to spawn a pusher.
		Program.Command("drag 200 100 208 100");
		Assert.Empty(Object.FindObjectsOfType<Hands>());

		GameObject villager = Play.Spawn("Villager1", new Vector3(200, 3, 256));
		Play.Wait(0.5f);
		Program.Command("drag 100 256 250 256");
		Hands pusher = Object.FindObjectsOfType<Hands>().Single();
		// The pusher's endPoint is the end of the drag, placed at height 0.
		Assert.True((new Vector3(250, 0, 256) - pusher.endPoint).magnitude < 0.01f);
		Play.Wait(0.55f);
		Assert.Equal(1, pusher.pushMesh.GetComponent<Renderer>().material.color.a);
		// Waits at most 120 frames (two seconds) for it to arrive.
		for (int i = 0; i < 120 && pusher.transform.position != pusher.endPoint; i++) Play.Wait(1 / 60f);
		Assert.True(pusher.endPoint == pusher.transform.position);
		Assert.InRange(villager.transform.position.x, 252, 260);
		Play.Wait(0.55f);
		Assert.Empty(Object.FindObjectsOfType<Hands>());
	}
}
