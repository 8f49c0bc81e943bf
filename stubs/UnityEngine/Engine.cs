// Stand-in for the Unity engine (not Unity's code): the frame loop, scenes, time, input and logging.
// The host registers scenes, boots the first one and runs frames; the rest is Unity's documented
// behaviour as the game's scripts call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {

/// <summary>The host's side of the engine.</summary>
public static class Engine {
	/// <summary>Set by Application.Quit: the host ends its loop.</summary>
	public static bool quit;

	internal static readonly List<GameObject> objects = new List<GameObject>();
	static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
	static readonly List<Object> doomed = new List<Object>();
	static readonly List<Routine> routines = new List<Routine>();
	static readonly Dictionary<(Type, string), (MethodInfo method, bool takesArgument)> messages = new Dictionary<(Type, string), (MethodInfo, bool)>();
	static int frameCount;
	static float fixedTime;
	static object pendingScene;
	static int pendingFrame;
	static AsyncOperation pendingOperation;

	class Routine {
		public MonoBehaviour owner;
		public IEnumerator steps;
		public int frame;
		public float resumeAt;
		public AsyncOperation operation;
	}

	/// <summary>Starts afresh with the first scene, as the player does when the game starts.</summary>
	public static void Boot(string firstScene) {
		quit = false;
		frameCount = 0;
		Time.time = fixedTime = 0;
		Input.Reset();
		pendingScene = null;
		Load(firstScene);
	}

	/// <summary>Runs one frame of dt seconds.</summary>
	public static void Frame(float dt) {
		frameCount++;
		Time.time += dt;
		Time.deltaTime = dt;

		// Scripts made during this frame are not in the list, so they start on the next.
		live.Clear();
		foreach (GameObject go in objects) {
			foreach (Component c in go.components) {
				if (c is MonoBehaviour mb) live.Add(mb);
			}
		}
		foreach (MonoBehaviour mb in live) {
			if (!mb.started && Runs(mb)) {
				mb.started = true;
				Send(mb, "Start");
			}
		}

		while (fixedTime + Time.fixedDeltaTime <= Time.time) {
			fixedTime += Time.fixedDeltaTime;
			Time.deltaTime = Time.fixedDeltaTime;
			SendAll("FixedUpdate");
			Physics.Step();
		}
		Time.deltaTime = dt;

		SendAll("Update");
		ResumeRoutines();
		foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>()) {
			if (source.enabled) source.Advance(dt);
		}
		SendAll("OnGUI");

		foreach (Object o in doomed) {
			if (o is GameObject go) {
				go.transform.Attach(null);
				Unlist(go, true);
			}
			else if (o is Component c) {
				c.gameObject.components.Remove(c);
			}
		}
		doomed.Clear();
		Input.EndFrame();

		if (pendingScene != null && frameCount >= pendingFrame) {
			object scene = pendingScene;
			AsyncOperation op = pendingOperation;
			pendingScene = null;
			Load(scene);
			op?.Finish();
		}
	}

	static bool Runs(MonoBehaviour mb) => mb.enabled && !mb.gameObject.destroyed && mb.gameObject.activeInHierarchy;

	static void SendAll(string message) {
		foreach (MonoBehaviour mb in live) {
			if (mb.started && Runs(mb)) Send(mb, message);
		}
	}

	/// <summary>Calls a message method, private ones too, looked up by name once per type.</summary>
	internal static void Send(MonoBehaviour mb, string message, object argument = null) {
		Type type = mb.GetType();
		if (!messages.TryGetValue((type, message), out var found)) {
			MethodInfo m = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			found = messages[(type, message)] = (m, m != null && m.GetParameters().Length > 0);
		}
		found.method?.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, found.takesArgument ? new[] { argument } : null, null);
	}

	/// <summary>Sends a message to every script on the object, enabled or not, as Unity does for physics.</summary>
	internal static void SendToObject(GameObject go, string message, object argument) {
		foreach (Component c in go.components.ToArray()) {
			if (c is MonoBehaviour mb) Send(mb, message, argument);
		}
	}

	internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) {
		var r = new Routine { owner = owner, steps = steps };
		if (Step(r)) routines.Add(r);
	}

	static bool Step(Routine r) {
		if (!r.steps.MoveNext()) return false;
		r.frame = frameCount;
		r.operation = r.steps.Current as AsyncOperation;
		r.resumeAt = r.steps.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
		return true;
	}

	static void ResumeRoutines() {
		foreach (Routine r in routines.ToArray()) {
			if (r.owner.gameObject.destroyed) {
				routines.Remove(r);
			}
			else if (r.owner.gameObject.activeInHierarchy && frameCount > r.frame
				&& (r.operation != null ? r.operation.isDone : Time.time >= r.resumeAt) && !Step(r)) {
				routines.Remove(r);
			}
		}
	}

	internal static void Destroy(Object obj) => doomed.Add(obj);

	/// <summary>Takes the object and its children out of the scene, destroyed or kept as a prefab.</summary>
	internal static void Unlist(GameObject go, bool destroy) {
		go.destroyed = destroy;
		objects.Remove(go);
		foreach (Transform child in go.transform.children) Unlist(child.gameObject, destroy);
	}

	internal static AsyncOperation Request(object scene, bool async) {
		pendingScene = scene;
		pendingFrame = async ? frameCount + 1 : frameCount;
		pendingOperation = async ? new AsyncOperation() : null;
		return pendingOperation;
	}

	// A load destroys the scene's objects and runs the builder that the host registered.
	static void Load(object scene) {
		if (!SceneManager.Find(scene, out Scene found, out Action build)) {
			Debug.Log("Scene '" + scene + "' couldn't be loaded: the host registered no such scene.");
			return;
		}
		foreach (GameObject go in objects) go.destroyed = true;
		objects.Clear();
		routines.Clear();
		doomed.Clear();
		Physics.Reset();
		SceneManager.active = found;
		build();
		SceneManager.sceneLoaded?.Invoke(found);
	}
}

namespace SceneManagement {
	public struct Scene {
		public string name;
		public int buildIndex;
	}

	public static class SceneManager {
		internal static Scene active;
		static readonly List<(Scene scene, Action build)> scenes = new List<(Scene, Action)>();

		/// <summary>For the host: told of each scene once it has loaded.</summary>
		public static Action<Scene> sceneLoaded;

		/// <summary>For the host: the builder of a scene, by name and build index (-1 for none).</summary>
		public static void AddScene(string name, int buildIndex, Action build) =>
			scenes.Add((new Scene { name = name, buildIndex = buildIndex }, build));

		internal static bool Find(object key, out Scene scene, out Action build) {
			foreach (var s in scenes) {
				if (key is string n ? s.scene.name == n : s.scene.buildIndex == (int)key) {
					(scene, build) = s;
					return true;
				}
			}
			(scene, build) = (default, null);
			return false;
		}

		public static Scene GetActiveScene() => active;

		/// <summary>The load happens at the end of this frame.</summary>
		public static void LoadScene(string sceneName) => Engine.Request(sceneName, false);
	}
}

public class AsyncOperation {
	public float progress { get; private set; }
	public bool isDone { get; private set; }

	internal void Finish() {
		progress = 1;
		isDone = true;
	}
}

public class WaitForSeconds {
	internal readonly float seconds;

	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public static class Application {
	public static int targetFrameRate { get; set; } = -1;

	public static void Quit() => Engine.quit = true;

	/// <summary>Loads the scene at the end of the next frame, when the operation is done.</summary>
	public static AsyncOperation LoadLevelAsync(int index) => Engine.Request(index, true);
	public static AsyncOperation LoadLevelAsync(string name) => Engine.Request(name, true);
}

public static class Time {
	public static float time { get; internal set; }
	public static float deltaTime { get; internal set; }
	public static float fixedDeltaTime { get; set; } = 0.02f;
}

public static class Debug {
	public static void Log(object message) => Console.WriteLine(message);
}

public enum KeyCode { None, A, E, Q, R, S, W, Space, Escape, UpArrow }

/// <summary>Input as the host sets it, frame by frame.</summary>
public static class Input {
	static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
	static bool mouse, mouseBefore;

	public static Vector3 mousePosition { get; set; }

	/// <summary>For the host: holds or releases a key from the next frame on.</summary>
	public static void SetKey(KeyCode key, bool down) {
		if (down) held.Add(key);
		else held.Remove(key);
	}

	/// <summary>For the host: holds or releases the left mouse button.</summary>
	public static void SetMouseButton(bool down) => mouse = down;

	public static bool GetKey(KeyCode key) => held.Contains(key);
	public static bool GetKey(string name) => GetKey(Enum.Parse<KeyCode>(name, true));
	public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
	public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);

	public static bool GetMouseButton(int button) => button == 0 && mouse;
	public static bool GetMouseButtonDown(int button) => button == 0 && mouse && !mouseBefore;
	public static bool GetMouseButtonUp(int button) => button == 0 && !mouse && mouseBefore;

	internal static void EndFrame() {
		before.Clear();
		before.UnionWith(held);
		mouseBefore = mouse;
	}

	internal static void Reset() {
		held.Clear();
		before.Clear();
		mouse = mouseBefore = false;
	}
}
}
