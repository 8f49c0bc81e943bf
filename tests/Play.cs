using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the example, as a player would, and reads what it shows.</summary>
static class Play {
	static readonly AudioClip silence = Scenes.music;
	static readonly Texture2D grey = Scenes.depthMap;

	public static void Boot(AudioClip music = null, Texture2D depth = null, Texture2D color = null) {
		Scenes.music = music ?? silence;
		Scenes.depthMap = depth ?? grey;
		Scenes.colorMap = color ?? grey;
		Random.InitState(7);
		Program.Start();
	}

	/// <summary>From the main menu into level n, just after it has loaded.</summary>
	public static GameMaster Level(int n, AudioClip music = null, Texture2D depth = null, Texture2D color = null) {
		Boot(music, depth, color);
		Program.Command("level " + n);
		Program.Command("wait 3.1");
		Assert.Equal("Level" + n, Scene);
		return Get<GameMaster>("Game");
	}

	public static void Wait(float seconds) {
		for (int i = 0; i < System.Math.Round(seconds * 60); i++) Engine.Frame(1 / 60f);
	}

	public static void Key(KeyCode key, bool down) {
		Input.SetKey(key, down);
		Engine.Frame(1 / 60f);
	}

	public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
	public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
	public static string Text(string name) => Get<UnityEngine.UI.Text>(name).text;
	public static bool Shown(string name) => GameObject.Find(name) != null;
	public static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

	public static GameObject Spawn(string prefab, Vector3 at) =>
		Object.Instantiate(Resources.Load(prefab, typeof(GameObject)) as GameObject, at, Quaternion.identity);

	/// <summary>A mono clip at 44100 Hz: a short loud burst at each of the times, over silence.</summary>
	public static AudioClip Clicks(float seconds, params float[] at) {
		var data = new float[(int)(seconds * 44100)];
		foreach (float t in at) {
			for (int i = 0; i < 441; i++) data[(int)(t * 44100) + i] = i % 2 == 0 ? 0.8f : -0.8f;
		}
		AudioClip clip = AudioClip.Create("clicks", data.Length, 1, 44100, false);
		clip.SetData(data, 0);
		return clip;
	}
}
