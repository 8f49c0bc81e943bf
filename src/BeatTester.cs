/*
 * Turns beat events into a ripple of vertical motion across a set of ring objects. Start collects
 * the rings from the Generator object's children, from index 8 on. It also routes BeatDetection's
 * Recognition callback to BeatHandler, which stores the time of each Energy event. Every frame
 * PulseRipple rebuilds a height for each ring from the stored timestamps, so a pulse moves outward
 * as it ages, and writes those heights to the rings' positions. CleanPulseList then drops Energy
 * timestamps older than 30 seconds.
 */
using UnityEngine;

public class BeatTester : MonoBehaviour {

	public GameObject generator;

	/// <summary>
	/// Ring transforms in child order; index i here matches index i of framePeaks.
	/// </summary>
	System.Collections.Generic.List<Transform> rings = new System.Collections.Generic.List<Transform>();
	/// <summary>
	/// Target height of each ring for the current frame, rebuilt from zero at the start of every
	/// PulseRipple.
	/// </summary>
	System.Collections.Generic.List<float> framePeaks = new System.Collections.Generic.List<float>();

	/// <summary>
	/// Time.time stamps of received events; each list feeds its own ripple pass in PulseRipple.
	/// </summary>
	System.Collections.Generic.List<float> energyPulses = new System.Collections.Generic.List<float>();
	System.Collections.Generic.List<float> hatHitPulses = new System.Collections.Generic.List<float>();
	System.Collections.Generic.List<float> kickPulses = new System.Collections.Generic.List<float>();
	System.Collections.Generic.List<float> snarePulses = new System.Collections.Generic.List<float>();

	/// <summary>
	/// Seconds a pulse takes to advance one ring step; it also sets the width of each ring's timing
	/// window.
	/// </summary>
	public float pulseTime = 0.03f;


	void Start() {
		generator = GameObject.Find("Generator");

		// Hooks this object into the BeatDetection component on the same GameObject, so detected
		// events call BeatHandler.
		GetComponent<BeatDetection>().Recognition = BeatHandler;

		// Children before index 8 are left out, and PulseRipple starts at the same index, so
		// framePeaks ends up the same length as rings.
		for (int i = 8; i < generator.transform.childCount; i++) {
			rings.Add(generator.transform.GetChild(i));
		}
	}

	void Update() {
		PulseRipple();

		CleanPulseList();
	}

	void PulseRipple() {

		framePeaks.Clear();

		for (int i = 8; i < generator.transform.childCount; i++) {
			framePeaks.Add(0);
		}

		// A pulse lights ring f when its age (Time.time minus its stamp) lies between pulseTime
		// times (ring minus 2) and pulseTime times (ring minus 1), with ring read from that ring's
		// Ring component. With pulseTime 0.03 and a ring value of 5, a pulse aged 0.09 to 0.12
		// seconds hits it, so rings with higher values are reached later and the peak travels
		// outward.
		for (int e = 0; e < energyPulses.Count; e++) {
			for (int f = 0; f < rings.Count; f++) {
				if (energyPulses[e] > Time.time - pulseTime * rings[f].GetComponent<Ring>().ring + pulseTime && energyPulses[e] < Time.time - pulseTime * rings[f].GetComponent<Ring>().ring + pulseTime * 2) {

					// Each hit raises ring f by 1.8 and up to four neighbours on each side by 1.6,
					// 1, 0.6 and 0.2, skipping indices outside the list. An amount is added only
					// while the current height is at most that amount, so overlapping pulses can
					// at most about double a ring's share: 1.8 plus 1.8 gives 3.6, and further
					// hits at that ring then add nothing.
					if (f - 4 >= 0 && framePeaks[f - 4] <= 0.2f) { framePeaks[f - 4] += 0.2f; }
					if (f - 3 >= 0 && framePeaks[f - 3] <= 0.6f) { framePeaks[f - 3] += 0.6f; }
					if (f - 2 >= 0 && framePeaks[f - 2] <= 1f) { framePeaks[f - 2] += 1f; }
					if (f - 1 >= 0 && framePeaks[f - 1] <= 1.6f) { framePeaks[f - 1] += 1.6f; }

					if (framePeaks[f] <= 1.8f) { framePeaks[f] += 1.8f; }

					if (f + 1 < framePeaks.Count && framePeaks[f + 1] <= 1.6f) { framePeaks[f + 1] += 1.6f; }
					if (f + 2 < framePeaks.Count && framePeaks[f + 2] <= 1f) { framePeaks[f + 2] += 1f; }
					if (f + 3 < framePeaks.Count && framePeaks[f + 3] <= 0.6f) { framePeaks[f + 3] += 0.6f; }
					if (f + 4 < framePeaks.Count && framePeaks[f + 4] <= 0.2f) { framePeaks[f + 4] += 0.2f; }
				}
			}
		}

		for (int hh = 0; hh < hatHitPulses.Count; hh++) {
			for (int f = 0; f < rings.Count; f++) {
				if (hatHitPulses[hh] > Time.time - pulseTime * rings[f].GetComponent<Ring>().ring + pulseTime && hatHitPulses[hh] < Time.time - pulseTime * rings[f].GetComponent<Ring>().ring + pulseTime * 2) {
					
					if (framePeaks[f] <= 0.2f) { framePeaks[f] += 0.2f; }

					if (f + 1 < framePeaks.Count - 1 && framePeaks[f + 1] <= 0.6f) { framePeaks[f + 1] += 0.6f; }
					if (f + 2 < framePeaks.Count - 2 && framePeaks[f + 2] <= 1.5f) { framePeaks[f + 2] += 1.5f; }
					if (f + 3 < framePeaks.Count - 3 && framePeaks[f + 3] <= 0.6f) { framePeaks[f + 3] += 0.6f; }
					if (f + 4 < framePeaks.Count - 4 && framePeaks[f + 4] <= 0.2f) { framePeaks[f + 4] += 0.2f; }
				}
			}
		}

		for (int k = 0; k < kickPulses.Count; k++) {
			for (int f = 0; f < rings.Count; f++) {
				if (kickPulses[k] > Time.time - pulseTime * rings[f].GetComponent<Ring>().ring + pulseTime && kickPulses[k] < Time.time - pulseTime * rings[f].GetComponent<Ring>().ring + pulseTime * 2) {

					if (framePeaks[f] <= 0.2f) { framePeaks[f] += 0.2f; }
					
					if (f + 1 < framePeaks.Count - 1 && framePeaks[f + 1] <= 0.5f) { framePeaks[f + 1] += 0.5f; }
					if (f + 2 < framePeaks.Count - 2 && framePeaks[f + 2] <= 1.2f) { framePeaks[f + 2] += 1.2f; }
					if (f + 3 < framePeaks.Count - 3 && framePeaks[f + 3] <= 0.5f) { framePeaks[f + 3] += 0.5f; }
					if (f + 4 < framePeaks.Count - 4 && framePeaks[f + 4] <= 0.2f) { framePeaks[f + 4] += 0.2f; }
				}
			}
		}

		for (int s = 0; s < snarePulses.Count; s++) {
			for (int f = 0; f < rings.Count; f++) {
				if (snarePulses[s] > Time.time - pulseTime * rings[f].GetComponent<Ring>().ring + pulseTime && snarePulses[s] < Time.time - pulseTime * rings[f].GetComponent<Ring>().ring + pulseTime * 2) {

					if (framePeaks[f] <= 0.1f) { framePeaks[f] += 0.1f; }
									 
					if (f + 1 < framePeaks.Count - 1 && framePeaks[f + 1] <= 0.4f) { framePeaks[f + 1] += 0.4f; }
					if (f + 2 < framePeaks.Count - 2 && framePeaks[f + 2] <= 0.5f) { framePeaks[f + 2] += 0.5f; }
					if (f + 3 < framePeaks.Count - 3 && framePeaks[f + 3] <= 0.4f) { framePeaks[f + 3] += 0.4f; }
					if (f + 4 < framePeaks.Count - 4 && framePeaks[f + 4] <= 0.1f) { framePeaks[f + 4] += 0.1f; }
				}
			}
		}

		// Heights become world Y with X and Z fixed at 0, so every ring is placed on the vertical
		// axis through the world origin.
		for (int i = 0; i < framePeaks.Count; i++) {
			rings[i].transform.position = new Vector3(0, framePeaks[i], 0);

			rings[i].transform.position = Vector3.Lerp(rings[i].transform.position, new Vector3(0, framePeaks[i] , 0), 0.2f);
		}
	}

	void CleanPulseList() {
		// Only Energy timestamps are pruned, once they are more than 30 seconds old.
		for (int e = 0; e < energyPulses.Count; e++) {
			if (energyPulses[e] + 30 < Time.time) {
				energyPulses.RemoveAt(e);
			}
		}
	}

	public void BeatHandler(BeatDetection.EventInfo eventInfo) {
		// Only Energy events are recorded; the other event types fall through with no effect.
		switch (eventInfo.messageInfo) {
			case BeatDetection.EventType.Energy:
				energyPulses.Add(Time.time);
				break;
			case BeatDetection.EventType.HitHat:
				break;
			case BeatDetection.EventType.Kick:
				break;
			case BeatDetection.EventType.Snare:
				break;
		}
	}
}
