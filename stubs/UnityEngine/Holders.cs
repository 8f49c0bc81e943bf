// Stand-in for the Unity engine (not Unity's code): rendering, audio and UI components. There is no
// renderer and no audio device behind them: they hold the values that the scripts and the host set.
using System;
using System.Collections.Generic;

namespace UnityEngine {

public class Material : Object {
	public Color color = new Color(1, 1, 1);
	readonly Dictionary<string, int> ints = new Dictionary<string, int>();

	public void SetInt(string name, int value) => ints[name] = value;

	internal Material Clone() {
		var m = new Material { color = color, name = name };
		foreach (var pair in ints) m.ints[pair.Key] = pair.Value;
		return m;
	}
}

public class Renderer : Component {
	/// <summary>This renderer's own material: a copied object gets a copy of it.</summary>
	public Material material { get; set; } = new Material();

	internal override Component Copy() {
		var r = (Renderer)base.Copy();
		r.material = material.Clone();
		return r;
	}
}

public class MeshRenderer : Renderer { }

public class Mesh : Object {
	Vector3[] points = new Vector3[0];

	public Vector3[] vertices {
		get => points;
		set {
			points = value;
			if (value.Length == 0) {
				bounds = default;
				return;
			}
			Vector3 min = value[0], max = value[0];
			foreach (Vector3 v in value) {
				for (int i = 0; i < 3; i++) {
					min[i] = Math.Min(min[i], v[i]);
					max[i] = Math.Max(max[i], v[i]);
				}
			}
			bounds = new Bounds { min = min, max = max };
		}
	}

	public int[] triangles { get; set; } = new int[0];
	public Color[] colors { get; set; } = new Color[0];
	public Bounds bounds { get; private set; }

	public void Clear() {
		vertices = new Vector3[0];
		triangles = new int[0];
		colors = new Color[0];
	}

	public void Optimize() { }
	public void RecalculateNormals() { }
}

public class MeshFilter : Component {
	Mesh own;

	/// <summary>This filter's own mesh, made on first use.</summary>
	public Mesh mesh {
		get => own ??= new Mesh();
		set => own = value;
	}

	internal override Component Copy() {
		var f = (MeshFilter)base.Copy();
		f.own = null;
		return f;
	}
}

public class Texture : Object { }

public class Texture2D : Texture {
	readonly Color[] pixels;

	public int width { get; }
	public int height { get; }

	/// <summary>For the host: a blank texture; pixel (0, 0) is the bottom left.</summary>
	public Texture2D(int width, int height) {
		this.width = width;
		this.height = height;
		pixels = new Color[width * height];
	}

	public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
	public Color GetPixel(int x, int y) => pixels[y * width + x];
}

public static class GUI {
	public static void DrawTexture(Rect position, Texture image) { }
}

public class Sprite : Object { }

public class AudioClip : Object {
	float[] data;

	public int samples { get; private set; }
	public int channels { get; private set; }
	public int frequency { get; private set; }
	public float length => samples / (float)frequency;

	/// <summary>For the host: a silent clip of lengthSamples samples a channel.</summary>
	public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
		new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

	/// <summary>For the host: interleaved samples, from the sample offset on.</summary>
	public bool SetData(float[] values, int offsetSamples) {
		Array.Copy(values, 0, data, offsetSamples * channels, Math.Min(values.Length, data.Length - offsetSamples * channels));
		return true;
	}

	internal float Sample(int index, int channel) => index < 0 || index >= samples ? 0 : data[index * channels + channel];
}

public class AudioSource : Behaviour {
	bool playing;

	public AudioClip clip { get; set; }
	public bool mute { get; set; }
	public float volume { get; set; } = 1;
	/// <summary>The play position in seconds; it advances with the frames while playing.</summary>
	public float time { get; set; }
	public bool isPlaying => playing;

	public void Play() {
		time = 0;
		playing = clip != null;
	}

	public void PlayOneShot(AudioClip clip, float volumeScale) { }

	internal void Advance(float dt) {
		if (!playing) return;
		time += dt;
		if (time >= clip.length) {
			playing = false;
			time = 0;
		}
	}

	/// <summary>The samples just played on that channel, times the volume; zeros while muted or stopped.</summary>
	public void GetOutputData(float[] samples, int channel) {
		int end = (int)(time * (clip?.frequency ?? 0));
		for (int i = 0; i < samples.Length; i++) {
			samples[i] = playing && !mute ? clip.Sample(end - samples.Length + i, channel) * volume : 0;
		}
	}
}

public class AudioReverbFilter : Behaviour { }
public class AudioEchoFilter : Behaviour { }

public class AudioLowPassFilter : Behaviour {
	public float cutoffFrequency { get; set; } = 5000;
}
}

namespace UnityEngine.UI {

public class Text : Behaviour {
	public string text { get; set; } = "";
	public Color color { get; set; } = new Color(0.196f, 0.196f, 0.196f);
}

public struct ColorBlock {
	public Color normalColor;
}

public class Button : Behaviour {
	public ColorBlock colors { get; set; } = new ColorBlock { normalColor = new Color(1, 1, 1) };
}

public class Image : Behaviour {
	public Sprite sprite { get; set; }
	public Color color { get; set; } = new Color(1, 1, 1);
}

public class Slider : Behaviour {
	float current;

	public float minValue { get; set; }
	public float maxValue { get; set; } = 1;

	/// <summary>Kept within minValue..maxValue.</summary>
	public float value {
		get => current;
		set => current = Math.Clamp(value, minValue, maxValue);
	}
}
}
