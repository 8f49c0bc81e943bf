// Stand-in for the third-party beat-detection script that BeatTester uses, which can't be had: a small
// working detector written from BeatTester's use. Each frame it reads the samples just played by the
// AudioSource on its object and reports an Energy event when the newest block's energy stands well
// above the mean energy of the last second, once for each onset.
using System.Collections.Generic;
using UnityEngine;

public class BeatDetection : MonoBehaviour {

	public enum EventType { Energy, HitHat, Kick, Snare }

	public class EventInfo {
		public EventType messageInfo;
	}

	public delegate void CallbackEventHandler(EventInfo eventInfo);

	public CallbackEventHandler Recognition;

	/// <summary>How far above the last second's mean a block must stand to be a beat.</summary>
	public float threshold = 1.5f;

	readonly float[] block = new float[1024];
	readonly Queue<(float time, float energy)> history = new Queue<(float, float)>();
	float historySum;
	bool inBeat;

	void Update() {
		GetComponent<AudioSource>().GetOutputData(block, 0);
		float energy = 0;
		foreach (float s in block) {
			energy += s * s;
		}
		energy /= block.Length;

		while (history.Count > 0 && history.Peek().time <= Time.time - 1) {
			historySum -= history.Dequeue().energy;
		}
		float mean = history.Count > 0 ? historySum / history.Count : 0;
		history.Enqueue((Time.time, energy));
		historySum += energy;

		bool beat = energy > threshold * mean && energy > 1e-6f;
		if (beat && !inBeat && Recognition != null) {
			Recognition(new EventInfo { messageInfo = EventType.Energy });
		}
		inBeat = beat;
	}
}
