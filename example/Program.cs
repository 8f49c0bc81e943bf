using System;
using Object = UnityEngine.Object;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host: loads the art, registers the scenes and prefabs, boots the main menu and runs the game,
/// one typed command a line (wait S, key K, drag X0 Y0 X1 Y1, level N, quit), printing the screen as text.
/// Usage: example [music.wav depth.png color.png] &lt; commands
/// </summary>
public static class Program {

	const float frameTime = 1 / 60f;

	public static void Main(string[] args) {
		if (args.Length == 3) {
			Scenes.LoadArt(args[0], args[1], args[2]);
		}
		Start();
		for (string line; !Engine.quit && (line = Console.ReadLine()) != null;) {
			Console.WriteLine("> " + line);
			Command(line);
		}
	}

	public static void Start() {
		Scenes.Register();
		SceneManager.sceneLoaded = scene => Console.WriteLine("[scene " + scene.name + "]");
		Engine.Boot("MainMenuAlpha");
	}

	public static void Command(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
		// A command without its numbers, or with a word in their place, gets the usage line.
		bool Numbers(int count) => words.Length > count && words.Skip(1).Take(count).All(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out _));
		switch (words.Length == 0 ? "" : words[0]) {
			case "wait" when Numbers(1):
				Frames((int)Math.Round(Number(1) / frameTime));
				PrintScreen(Console.Out);
				break;
			case "key" when words.Length > 1 && Enum.TryParse(words[1], true, out KeyCode key):
				Input.SetKey(key, true);
				Frames(1);
				Input.SetKey(key, false);
				Frames(1);
				break;
			case "drag" when Numbers(4):
				var from = new Vector3(Number(1), Number(2), 0);
				var to = new Vector3(Number(3), Number(4), 0);
				Input.SetMouseButton(true);
				for (int i = 0; i <= 10; i++) {
					Input.mousePosition = Vector3.Lerp(from, to, i / 10f);
					Frames(1);
				}
				Input.SetMouseButton(false);
				Frames(1);
				break;
			case "level" when Numbers(1) && Menu() != null:
				Menu().LoadLevel((int)Number(1));
				break;
			case "quit" when Menu() != null:
				Menu().ExitApplication();
				break;
			default:
				Console.WriteLine("commands: wait S | key K | drag X0 Y0 X1 Y1 | level N and quit (in the main menu)");
				break;
		}
	}

	// The main menu's buttons call these; other scenes have none.
	static MainMenuScript Menu() => Array.Find(Object.FindObjectsOfType<MainMenuScript>(), m => true);

	static void Frames(int count) {
		for (int i = 0; i < count && !Engine.quit; i++) {
			Engine.Frame(frameTime);
		}
	}

	public static void PrintScreen(TextWriter screen) {
		screen.WriteLine("== " + SceneManager.GetActiveScene().name + string.Format(CultureInfo.InvariantCulture, " ({0:F2} s)", Time.time));
		foreach (Text text in Object.FindObjectsOfType<Text>()) {
			if (text.enabled) screen.WriteLine("   " + text.gameObject.name + ": " + text.text);
		}
		foreach (Slider slider in Object.FindObjectsOfType<Slider>()) {
			if (slider.enabled) screen.WriteLine("   " + slider.gameObject.name + ": " + slider.value);
		}
	}
}
