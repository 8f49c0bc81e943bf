/*
 * Checks beat detection and the three power-ups by running the game through the Play helper. Beats
 * builds a lone detector object and counts the Energy events that BeatDetection reports over three
 * seconds. The first test measures when the terrain rings rise after a click. The second keeps the
 * level alive while it waits out each cooldown. It presses keys through Program.Command and reads
 * what the command prints.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class AudioTests {

	static int Beats(AudioClip clip, bool mute) {
		var go = new GameObject("Detector");
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.mute = mute;
		int beats = 0;
		// Only Energy events are counted, so the six-click clip must give exactly six, and a muted
		// source or a clip with no click times must give none.
		go.AddComponent<BeatDetection>().Recognition = e => beats += e.messageInfo == BeatDetection.EventType.Energy ? 1 : 0;
		source.Play();
		Play.Wait(3);
		Object.Destroy(go);
		return beats;
	}

	[Fact]
	public void Each_click_is_one_beat_none_while_muted_and_the_beat_ripples_outwards_through_the_rings() {
		Play.Boot();
		AudioClip clicks = Play.Clicks(3, 0.25f, 0.75f, 1.25f, 1.75f, 2.25f, 2.75f);
		Assert.Equal(6, Beats(clicks, false));
		Assert.Equal(0, Beats(clicks, true));
		Assert.Equal(0, Beats(Play.Clicks(3), false));

		Play.Level(1, Play.Clicks(20, 0.25f, 0.75f));
		AudioSource beat = Play.Get<AudioSource>("BeatTester");
		while (!beat.isPlaying) Play.Wait(1 / 60f);
		// The beat source started during the last one-frame wait, so its start is put one frame
		// back. The 0.25 passed to Clicks then gives the time of the first click.
		float click = Time.time - 1 / 60f + 0.25f;
		Transform generator = GameObject.Find("Generator").transform;
		var lifted = new float[3];
		int[] rings = { 5, 10, 20 };
		while (Time.time < click + 0.7f) {
			Play.Wait(1 / 60f);
			for (int i = 0; i < 3; i++) {
				// Ring children start at index 8, so indices 12, 17 and 27 are the fifth, tenth
				// and twentieth rings. Each ring's time is taken from the first frame it stands at
				// y 1.8.
				if (lifted[i] == 0 && generator.GetChild(7 + rings[i]).position.y == 1.8f) lifted[i] = Time.time - click;
			}
		}
		Assert.InRange(lifted[0], 0.09f, 0.12f + 1 / 60f);
		// Five rings in about 0.15 s and ten rings in about 0.3 s both give roughly 0.03 s per
		// ring outward.
		Assert.InRange(lifted[1] - lifted[0], 0.14f, 0.16f);
		Assert.InRange(lifted[2] - lifted[1], 0.29f, 0.31f);
	}

	[Fact]
	public void Power_ups_mute_boost_and_reverse_after_their_cooldowns() {
		GameMaster master = Play.Level(1, AudioClip.Create("long", 44100 * 200, 1, 44100, false));
		AudioSource beat = Play.Get<AudioSource>("BeatTester"), heard = Play.Get<AudioSource>("Music");
		AudioLowPassFilter lowPass = heard.GetComponent<AudioLowPassFilter>();
		while (!beat.isPlaying) Play.Wait(1 / 60f);
		float start = Time.time;
		// Power is reset to 60 before every frame, so its steady fall cannot fail the level during
		// these long waits.
		void Until(float t) {
			while (Time.time < start + t) {
				master.power = 60;
				Play.Wait(1 / 60f);
			}
		}
		string Press(string key) {
			// Console.Out is swapped for a StringWriter so the command's message can be returned,
			// then restored.
			TextWriter console = System.Console.Out;
			var log = new StringWriter();
			System.Console.SetOut(log);
			Program.Command("key " + key);
			System.Console.SetOut(console);
			return log.ToString().Trim();
		}

		Until(49.8f);
		// Only the first 27 characters are compared, so any further digits of the remaining time
		// are ignored.
		Assert.Equal("Mute Bomb on cooldown - 0.1", Press("Q")[..27]);
		Assert.False(master.muted || beat.mute);
		Until(50.1f);
		Assert.True(Play.Shown("MuteButton") && !Play.Shown("MuteLocked"));
		Assert.Equal("Mute Bomb activated.", Press("Q"));
		Assert.True(beat.mute && lowPass.enabled);
		Assert.InRange(lowPass.cutoffFrequency, 300, 10000);
		Until(50.7f);
		Assert.Equal(300, lowPass.cutoffFrequency);
		Assert.Equal(0.3f, heard.volume);
		// A villager spawned while the mute is active must not move in x or z until 58 s.
		GameObject still = Play.Spawn("Villager1", new Vector3(300, 8, 300));
		Until(58);
		Assert.Equal(300, still.transform.position.x, 0.01f);
		Assert.Equal(300, still.transform.position.z, 0.01f);
		Assert.StartsWith("Mute Bomb on cooldown - ", Press("Q"));
		Until(60.8f);
		Assert.False(master.muted || beat.mute || lowPass.enabled);
		Assert.Equal(10000, lowPass.cutoffFrequency);
		Assert.Equal(1, heard.volume);

		Until(70.1f);
		Assert.Equal("Party Boost activated.", Press("W"));
		Assert.True(heard.GetComponent<AudioReverbFilter>().enabled);
		master.power = 50;
		int lost = master.lostVillagers, captured = master.capturedVillagers;
		Play.Wait(3);
		// During the boost, over 3 s from 50, the expected power is 56, with each loss costing 5
		// and each capture giving 15. The range allows two points short.
		int expected = 56 - 5 * (master.lostVillagers - lost) + 15 * (master.capturedVillagers - captured);
		Assert.InRange(master.power, expected - 2, expected);
		(lost, captured) = (master.lostVillagers, master.capturedVillagers);
		int power = master.power;
		master.capturedVillager = true;
		Play.Wait(1 / 60f);
		expected = power + 15 - 5 * (master.lostVillagers - lost);
		Assert.InRange(master.power, expected, expected + 2);
		Until(85.2f);
		Assert.False(master.partyBoostActive || heard.GetComponent<AudioReverbFilter>().enabled);

		Until(100.1f);
		Assert.Equal("Amp Reversal activated.", Press("E"));
		Assert.True(master.reversed && heard.GetComponent<AudioEchoFilter>().enabled);
		GameObject reversed = Play.Spawn("Villager1", new Vector3(350, 8, 256));
		Until(104);
		Assert.InRange(reversed.transform.position.x, 256, 345);
		Until(115.2f);
		Assert.False(master.reversed || heard.GetComponent<AudioEchoFilter>().enabled);
	}
}
