/*
 * Builds the game's content in code and holds the art it uses. The static fields start as a
 * 60-second silent clip and one flat grey 512×512 texture, and LoadArt replaces them from files.
 * Register makes the prefabs (a ring, seven villagers, a pusher, two exploders) and hands them to
 * Resources. It then gives SceneManager a builder for each scene under its name and build index.
 * Each builder runs when the engine loads its scene, creates that scene's objects and fills in the
 * game scripts' fields. Level reads the art fields while it builds, so art loaded after a level is
 * built only shows up in levels built later.
 */
using System.IO;
using System.Reflection;
using NAudio.Wave;
using StbImageSharp;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's scenes and prefabs, built in code as the editor would have saved them, and the art they use.
/// Build indices: 0 the main menu, 1..5 the levels, 6..10 their loading scenes; "Demo" is level 1.
/// </summary>
public static class Scenes {

	/// <summary>
	/// AudioClip.Create gives 44100 × 60 samples at 44100 Hz, so the length is 2,646,000 / 44100 =
	/// 60 s of zeros.
	/// </summary>
	public static AudioClip music = AudioClip.Create("silence", 44100 * 60, 1, 44100, false);
	public static Texture2D depthMap = Flat(512, 512, new Color(0.5f, 0.5f, 0.5f));
	/// <summary>
	/// Until LoadArt runs, both maps are the same Texture2D object, so a SetPixel on one also shows
	/// in the other.
	/// </summary>
	public static Texture2D colorMap = depthMap;

	/// <summary>
	/// Program.Start calls Register each time it runs, and this flag stops a second call from
	/// adding every prefab and scene again.
	/// </summary>
	static bool registered;

	/// <summary>Reads the music (WAV) and the depth and colour maps (PNG), as Unity imports them.</summary>
	public static void LoadArt(string musicPath, string depthPath, string colorPath) {
		// The using block disposes the reader after the samples have been copied into the clip.
		using (var reader = new WaveFileReader(musicPath)) {
			ISampleProvider provider = reader.ToSampleProvider();
			// SampleCount counts sample frames, so this buffer holds interleaved samples for every
			// channel; 10 s of 44.1 kHz stereo gives 441,000 × 2 = 882,000 floats.
			var data = new float[reader.SampleCount * reader.WaveFormat.Channels];
			provider.Read(data);
			// The clip's length is given per channel, matching SampleCount, and its rate and
			// channel count come from the WAV header.
			music = AudioClip.Create(Path.GetFileNameWithoutExtension(musicPath), (int)reader.SampleCount, reader.WaveFormat.Channels, reader.WaveFormat.SampleRate, false);
			music.SetData(data, 0);
		}
		depthMap = ReadPng(depthPath);
		colorMap = ReadPng(colorPath);
	}

	static Texture2D ReadPng(string path) {
		// The image is decoded to 8-bit RGBA, 4 bytes a pixel, with rows stored top first.
		ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(path), ColorComponents.RedGreenBlueAlpha);
		var texture = new Texture2D(image.Width, image.Height);
		for (int y = 0; y < image.Height; y++) {
			for (int x = 0; x < image.Width; x++) {
				// The image's first row is its top; Unity's pixel (0, 0) is the bottom left.
				int i = ((image.Height - 1 - y) * image.Width + x) * 4;
				byte[] d = image.Data;
				// Each byte maps to 0..1; for a 4×3 image, texture row y = 0 reads image row 2,
				// starting at byte (2 × 4 + x) × 4.
				texture.SetPixel(x, y, new Color(d[i] / 255f, d[i + 1] / 255f, d[i + 2] / 255f, d[i + 3] / 255f));
			}
		}
		return texture;
	}

	static Texture2D Flat(int width, int height, Color color) {
		var texture = new Texture2D(width, height);
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) texture.SetPixel(x, y, color);
		}
		return texture;
	}

	/// <summary>Registers the prefabs and the scenes, once.</summary>
	public static void Register() {
		if (registered) return;
		registered = true;

		// The ring prefab's MeshFilter makes its own mesh on first use, and a copy of the prefab
		// starts with none.
		GameObject ring = Make("Ring");
		ring.AddComponent<MeshFilter>();
		ring.AddComponent<MeshRenderer>();
		ring.AddComponent<MeshCollider>();
		ring.AddComponent<Ring>();
		Resources.Register("Ring", ring);

		// Villager i gets the tint (i/7, 1 − i/7, 0.5), so villager 1 is (0.14, 0.86, 0.5) and
		// villager 7 is (1, 0, 0.5).
		for (int i = 1; i <= 7; i++) {
			GameObject villager = Make("Villager" + i);
			villager.tag = "Villager";
			// A copied Renderer clones its material, so each villager spawned from this prefab
			// keeps its own colour.
			villager.AddComponent<Renderer>().material.color = new Color(i / 7f, 1 - i / 7f, 0.5f);
			villager.AddComponent<BoxCollider>().size = new Vector3(4, 4, 4);
			villager.AddComponent<Rigidbody>();
			villager.AddComponent<Villager>();
			Resources.Register("Villager" + i, villager);
		}

		// The pusher has two children: PushHand, tagged Push, with a 40×10×4 box raised 5 units,
		// and PushMesh, which carries only a Renderer.
		GameObject pusher = Make("Pusher");
		Hands hands = pusher.AddComponent<Hands>();
		hands.pushHand = Make("PushHand", Vector3.zero, pusher);
		hands.pushHand.tag = "Push";
		BoxCollider hand = hands.pushHand.AddComponent<BoxCollider>();
		hand.center = new Vector3(0, 5, 0);
		hand.size = new Vector3(40, 10, 4);
		hands.pushMesh = Make("PushMesh", Vector3.zero, pusher);
		hands.pushMesh.AddComponent<Renderer>();
		Resources.Register("Pusher", pusher);

		foreach (string name in new[] { "ExploderRed", "ExploderGreen" }) {
			GameObject burst = Make(name);
			burst.AddComponent<Explode>();
			Resources.Register(name, burst);
		}

		// Build index 0 is the main menu. "Demo" gets −1 and can only be loaded by name. LevelN
		// gets n and LoadingN gets 5 + n.
		SceneManager.AddScene("MainMenuAlpha", 0, MainMenu);
		SceneManager.AddScene("Demo", -1, () => Level(1));
		for (int n = 1; n <= 5; n++) {
			// C# shares one n across all loop passes, so without this copy every lambda would see
			// n = 6 once the loop ends.
			int level = n;
			SceneManager.AddScene("Level" + n, n, () => Level(level));
			SceneManager.AddScene("Loading" + n, 5 + n, () => Loading(level));
		}
	}

	static GameObject Make(string name, Vector3 position = default, GameObject parent = null) {
		var go = new GameObject(name);
		go.transform.position = position;
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static Text Label(string name, string text, bool active = true) {
		GameObject go = Make(name);
		// The object's active state is set before the Text is added, so labels made with active
		// false start hidden.
		go.SetActive(active);
		Text label = go.AddComponent<Text>();
		label.text = text;
		return label;
	}

	// Private [SerializeField] fields, as the editor sets them.
	static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

	static void MainMenu() {
		GameObject menu = Make("Menu");
		menu.AddComponent<MainMenuScript>();
		menu.AddComponent<ApplicationSettings>();
		// LogoHover sits on the logo label, placed 57 units up.
		Label("Logo", "BEAT VILLAGE").gameObject.AddComponent<LogoHover>().transform.position = new Vector3(0, 57, 0);
		Label("Buttons", "level 1..5 | quit");
		Make("Main Camera").AddComponent<Camera>();
	}

	static void Loading(int level) {
		GameObject loader = Make("Loader");
		SceneLoader sceneLoader = loader.AddComponent<SceneLoader>();
		// SceneLoader gets, in its private scene field, the build index of the level it will load.
		Set(sceneLoader, "scene", level);
		Set(sceneLoader, "loadingText", Label("LoadingText", ""));
	}

	static void Level(int level) {
		GameObject game = Make("Game");
		GameMaster master = game.AddComponent<GameMaster>();
		// All three powerups are enabled in every level.
		master.powerup1enabled = master.powerup2enabled = master.powerup3enabled = true;
		// The success and failure labels start inactive.
		master.success = Label("Success", "Level complete!", false).gameObject;
		master.failure = Label("Failure", "Level failed", false).gameObject;

		GameObject generator = Make("Generator");
		Generation generation = generator.AddComponent<Generation>();
		generation.depthMap = depthMap;
		generation.colorMap = colorMap;
		// The first eight children: the walls just outside the grid, the party zone and the props.
		Box("Wall", "E1", new Vector3(-7, 0, 256), new Vector3(10, 200, 540), false, generator);
		// Each wall is 10 thick and 540 long, and sits 263 units out from the centre (256) on its
		// side: 256 − 263 = −7 and 256 + 263 = 519.
		Box("Wall", "E2", new Vector3(256, 0, 519), new Vector3(540, 200, 10), false, generator);
		Box("Wall", "E3", new Vector3(519, 0, 256), new Vector3(10, 200, 540), false, generator);
		Box("Wall", "E4", new Vector3(256, 0, -7), new Vector3(540, 200, 10), false, generator);
		// The party zone and the props are triggers, so Box also gives them a Renderer and an
		// Objects script.
		Box("Party", "Party", new Vector3(180, 10, 330), new Vector3(40, 20, 40), true, generator);
		Box("Prop", "Large", new Vector3(330, 15, 180), new Vector3(30, 30, 30), true, generator);
		Box("Prop", "Medium", new Vector3(200, 8, 200), new Vector3(16, 16, 16), true, generator);
		Box("Prop", "Small", new Vector3(360, 4, 360), new Vector3(8, 8, 8), true, generator);

		// BeatDetection reads the AudioSource on its own object, so this object needs its own
		// source playing the music, apart from the one on Music.
		GameObject beatTester = Make("BeatTester");
		beatTester.AddComponent<AudioSource>().clip = music;
		beatTester.AddComponent<BeatDetection>();
		beatTester.AddComponent<BeatTester>();
		master.beatTester = beatTester;

		GameObject actualAudio = Make("Music");
		actualAudio.AddComponent<AudioSource>().clip = music;
		// The three filters start disabled.
		actualAudio.AddComponent<AudioReverbFilter>().enabled = false;
		actualAudio.AddComponent<AudioEchoFilter>().enabled = false;
		actualAudio.AddComponent<AudioLowPassFilter>().enabled = false;
		master.actualAudio = actualAudio;

		Make("HandManager").AddComponent<HandManager>();
		GameObject view = Make("Main Camera", new Vector3(256, 500, 256));
		view.tag = "MainCamera";
		// Euler(90, 0, 0) turns forward (0, 0, 1) to (0, −1, 0), so the camera 500 units up looks
		// straight down.
		view.transform.rotation = Quaternion.Euler(90, 0, 0);
		Camera camera = view.AddComponent<Camera>();
		camera.orthographic = true;
		// The orthographic size is half the view height, so 256 shows 512 units, the width of a
		// 512-pixel map.
		camera.orthographicSize = 256;

		GameObject hud = Make("HUD");
		AbilitiesScript abilities = hud.AddComponent<AbilitiesScript>();
		abilities.gameMaster = game;
		abilities.lostCountText = Label("Lost", "");
		abilities.capturedCountText = Label("Captured", "");
		abilities.muteCooldownText = Label("MuteCooldown", "");
		abilities.boostCooldownText = Label("BoostCooldown", "");
		abilities.ampCooldownText = Label("AmpCooldown", "");
		abilities.muteButton = Label("MuteButton", "Q Mute Bomb").gameObject;
		abilities.muteButtonLocked = Label("MuteLocked", "Q locked").gameObject;
		abilities.boostButton = Label("BoostButton", "W Party Boost").gameObject;
		abilities.boostButtonLocked = Label("BoostLocked", "W locked").gameObject;
		abilities.ampButton = Label("AmpButton", "E Amp Reversal").gameObject;
		abilities.ampButtonLocked = Label("AmpLocked", "E locked").gameObject;

		SliderScript power = hud.AddComponent<SliderScript>();
		power.gameMaster = game;
		power.powerBar = Make("PowerBar").AddComponent<Slider>();
		power.powerBar.maxValue = 100;
		power.powerBarFill = Make("PowerBarFill").AddComponent<Image>();
		power.highPowerColor = new Color(0, 1, 0);
		power.mediumPowerColor = new Color(1, 1, 0);
		power.lowPowerColor = new Color(1, 0, 0);

		MusicTimer timer = hud.AddComponent<MusicTimer>();
		timer.musicTimerText = Label("MusicTimer", "");
		timer.audioclip = music;

		// The score box is a 30×20×30 trigger at (430, 5, 430); its AudioSource is there for the
		// click effect.
		GameObject counter = Make("ScoreBox", new Vector3(430, 5, 430));
		counter.AddComponent<AudioSource>();
		BoxCollider box = counter.AddComponent<BoxCollider>();
		box.size = new Vector3(30, 20, 30);
		box.isTrigger = true;
		ButtonScript buttons = counter.AddComponent<ButtonScript>();
		buttons.Qbutton = Make("Qbutton").AddComponent<Button>();
		buttons.Wbutton = Make("Wbutton").AddComponent<Button>();
		buttons.Ebutton = Make("Ebutton").AddComponent<Button>();
		buttons.Rbutton = Make("Rbutton").AddComponent<Button>();
		buttons.oldColorQ = buttons.oldColorW = buttons.oldColorE = buttons.oldColorR = new Color(1, 1, 1);
		buttons.newColorQ = buttons.newColorW = buttons.newColorE = buttons.newColorR = new Color(0.5f, 0.5f, 1);
		// The score label starts at 0 of 80.
		buttons.countText = Label("Score", "Score: 0/80");
		buttons.myImageComponent = Make("Meter").AddComponent<Image>();
		// The meter sprites carry only a name; nothing draws them.
		buttons.fullMeter = new Sprite { name = "fullMeter" };
		buttons.mediumMeter = new Sprite { name = "mediumMeter" };
		buttons.lowMeter = new Sprite { name = "lowMeter" };
		buttons.sketchMenu = Label("SketchMenu", "Sketch menu", false).gameObject;
		// The click is 4410 samples at 44100 Hz, which is 0.1 s.
		buttons.effect = AudioClip.Create("click", 4410, 1, 44100, false);

		Text title = Label("Title", "Level " + level);
		title.transform.position = new Vector3(100, 20, 0);
		// TitleCards is given the title label's own object as the title to show.
		title.gameObject.AddComponent<TitleCards>().levelTitle = title.gameObject;
	}

	static void Box(string name, string tag, Vector3 position, Vector3 size, bool trigger, GameObject parent) {
		GameObject go = Make(name, position, parent);
		go.tag = tag;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		// Walls pass false here, so they get only a solid collider, with no Renderer and no
		// Objects script.
		if (trigger) {
			go.AddComponent<Renderer>();
			go.AddComponent<Objects>();
		}
	}
}
