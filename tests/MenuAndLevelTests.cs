/*
 * Covers scene flow and terrain building. The main menu's logo bob, level loading and quitting
 * come first. Next, the loading screen's pulse and its timed switch to the level. Then a check
 * that synthetic depth and colour textures become ring meshes covering every cell. Last, a level's
 * lead-in, spawning, power decay, failure, success and return to the menu.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MenuAndLevelTests {

	[Fact]
	public void MainMenu_loads_levels_bobs_the_logo_and_quits() {
		Play.Boot();
		Play.Wait(0.1f);
		Assert.Equal(60, Application.targetFrameRate);
		float low = 99, high = 0;
		// 600 frames at 1/60 s each sample ten seconds of the logo's motion.
		for (int i = 0; i < 600; i++) {
			Play.Wait(1 / 60f);
			float y = GameObject.Find("Logo").transform.position.y;
			low = Math.Min(low, y);
			high = Math.Max(high, y);
		}
		Assert.Equal(52, low, 3);
		Assert.Equal(62, high, 3);

		// Levels 0 and -2 must reload the main menu, which shows as a new Logo object. Only 3 goes
		// to its loading scene.
		foreach (int level in new[] { 0, -2, 3 }) {
			GameObject logo = GameObject.Find("Logo");
			Object.FindObjectsOfType<MainMenuScript>()[0].LoadLevel(level);
			Play.Wait(1 / 60f);
			Assert.Equal(level == 3 ? "Loading3" : "MainMenuAlpha", Play.Scene);
			Assert.NotSame(logo, GameObject.Find("Logo"));
		}

		Play.Boot();
		Program.Command("quit");
		Assert.True(Engine.quit);
		Play.Boot();
		Play.Key(KeyCode.Escape, true);
		Play.Key(KeyCode.Escape, false);
		Assert.True(Engine.quit);
	}

	[Fact]
	public void Loading_pulses_for_three_seconds_then_loads_the_level() {
		Play.Boot();
		Program.Command("level 2");
		Play.Wait(0.1f);
		Assert.Equal("Loading2", Play.Scene);
		Text text = Play.Get<Text>("LoadingText");
		Assert.Equal("Loading...", text.text);
		// The text's alpha must change within 0.3 s, and the scene must switch to Level2 between
		// 2.6 and 3.2 s after loading starts.
		float alpha = text.color.a;
		Play.Wait(0.3f);
		Assert.NotEqual(alpha, text.color.a);
		Play.Wait(2.5f);
		Assert.Equal("Loading2", Play.Scene);
		Play.Wait(0.3f);
		Assert.Equal("Level2", Play.Scene);
		Assert.Equal(2, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);

		// A LoadingScreen added with no level set loads "Demo", and its async operation ends at
		// progress 1.
		LoadingScreen screen = new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
		Play.Wait(0.1f);
		Assert.Equal("Demo", Play.Scene);
		Assert.Equal(1, Play.Field<AsyncOperation>(screen, "async").progress);
	}

	[Fact]
	public void Terrain_takes_five_heights_and_the_colours_into_363_rings_covering_each_cell_once() {
		Texture2D depth = new Texture2D(512, 512), color = new Texture2D(512, 512);
		for (int x = 0; x < 512; x++) {
			for (int z = 0; z < 512; z++) {
				float grey = 0.1f + 0.2f * (x / 103);
				depth.SetPixel(x, z, new Color(grey, grey, grey));
				color.SetPixel(x, z, new Color(x / 512f, z / 512f, 0.25f));
			}
		}
		Play.Level(1, null, depth, color);
		Transform generator = GameObject.Find("Generator").transform;
		Assert.Equal(8 + 363, generator.childCount);

		var cells = new int[512, 512];
		for (int i = 8; i < generator.childCount; i++) {
			GameObject ring = generator.GetChild(i).gameObject;
			Mesh mesh = ring.GetComponent<MeshFilter>().mesh;
			Assert.Same(mesh, ring.GetComponent<MeshCollider>().sharedMesh);
			Assert.Equal(mesh.vertices.Length, mesh.colors.Length);
			// Each cell is 20 vertices and 30 indices, so the triangle count is fixed by the
			// vertex count.
			Assert.Equal(mesh.vertices.Length / 20 * 30, mesh.triangles.Length);
			for (int v = 0; v < mesh.vertices.Length; v += 20) {
				Vector3 top = mesh.vertices[v];
				// The first vertex of each cell sits at z one above the cell, hence the −1. Vertex
				// 19 carries the cell's colour.
				int x = (int)top.x, z = (int)top.z - 1;
				cells[x, z]++;
				Assert.Equal(x / 103 - 2, top.y);
				Assert.Equal(color.GetPixel(x, z), mesh.colors[v + 19]);
			}
		}
		// Each of the 512×512 cells must be counted exactly once across all rings.
		Assert.All(cells.Cast<int>(), n => Assert.Equal(1, n));
	}

	[Fact]
	public void Level_leads_in_spawns_scores_fails_and_returns_to_the_menu() {
		GameMaster master = Play.Level(1, AudioClip.Create("long", 44100 * 200, 1, 44100, false));
		AudioSource beat = Play.Get<AudioSource>("BeatTester"), heard = Play.Get<AudioSource>("Music");
		Play.Wait(2.8f);
		Assert.False(beat.isPlaying || heard.isPlaying);
		while (!beat.isPlaying) Play.Wait(1 / 60f);
		Assert.True(heard.isPlaying);

		// Power falls 1 a second, −10 for a lost villager and +10 for a captured one; a villager every 0.9 s.
		float start = Time.time, lastSpawn = start, lastTick = start;
		int power = master.power, lost = 0, captured = 0;
		var seen = new System.Collections.Generic.HashSet<Villager>();
		while (!master.failure.activeSelf) {
			Play.Wait(1 / 60f);
			foreach (Villager v in Object.FindObjectsOfType<Villager>().Where(seen.Add)) {
				Assert.InRange(Time.time - lastSpawn, 0.89f, 0.92f);
				lastSpawn = Time.time;
				// Each side spawns in a 64-unit strip along its own edge of the 128..384 square.
				Vector3 p = v.transform.position, t = v.targetLocation;
				Assert.Equal(300, p.y, 3);
				Assert.InRange(p.x, 128, 384);
				Assert.InRange(p.z, 128, 384);
				Assert.True(t.x < -2 ? p.x <= 192 : t.x > 514 ? p.x >= 320 : t.z > 514 ? p.z >= 320 : p.z <= 192);
			}
			// Removes the −10 and +10 steps for losses and captures, so only the timed decay is
			// left. Each remaining change must be −1, about a second apart.
			int tick = master.power - power + 10 * (master.lostVillagers - lost) - 10 * (master.capturedVillagers - captured);
			// Skipped once power is 0, when it can fall no further.
			if (master.power > 0 && tick != 0) {
				Assert.Equal(-1, tick);
				Assert.InRange(Time.time - lastTick, 0.99f, 1.03f);
				lastTick = Time.time;
			}
			(power, lost, captured) = (master.power, master.lostVillagers, master.capturedVillagers);
			Assert.InRange(Time.time - start, 0, 42);
		}
		// The number of villagers seen must fit a spawn every 0.9 to 0.92 s over the time played.
		Assert.InRange(seen.Count, (Time.time - start) / 0.92f - 1, (Time.time - start) / 0.9f);
		Assert.Equal(0, master.power);
		Assert.Equal("Level failed", Play.Text("Failure"));
		Assert.False(Play.Shown("Success"));
		// The failed level stays up for about four seconds before the menu returns.
		Play.Wait(3.9f);
		Assert.StartsWith("Level", Play.Scene);
		Play.Wait(0.2f);
		Assert.Equal("MainMenuAlpha", Play.Scene);
	}

	[Fact]
	public void Level_succeeds_when_the_music_ends() {
		GameMaster master = Play.Level(1, AudioClip.Create("short", 44100 * 10, 1, 44100, false));
		// A ten-second clip after the roughly three-second lead-in ends between 12.9 and 13.1 s,
		// when Success appears.
		Play.Wait(12.9f);
		Assert.False(Play.Shown("Success"));
		Play.Wait(0.2f);
		Assert.Equal("Level complete!", Play.Text("Success"));
		Assert.False(master.failure.activeSelf);
		Play.Wait(4);
		Assert.Equal("MainMenuAlpha", Play.Scene);
	}
}
