/*
 * Checks that HUD elements track level 1 with a 90-second clip. These are the music timer, the
 * cooldown counters and their locked icons, and the power bar's value and colour band. They also
 * include the lost and captured counters, button colours while keys are held, the score, the meter
 * sprite, the sketch menu, and quitting. The second test follows the title's slide, pause and
 * shrink.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests {

	[Fact]
	public void Hud_follows_the_game_and_the_keys() {
		GameMaster master = Play.Level(1, AudioClip.Create("long", 44100 * 90, 1, 44100, false));
		Assert.Equal("1 : 29", Play.Text("MusicTimer"));
		Play.Wait(3.1f);
		Assert.Equal("49", Play.Text("MuteCooldown"));
		Assert.Equal("69", Play.Text("BoostCooldown"));
		Assert.Equal("99", Play.Text("AmpCooldown"));
		Assert.True(Play.Shown("MuteLocked") && Play.Shown("BoostLocked") && Play.Shown("AmpLocked"));
		Assert.False(Play.Shown("MuteButton") || Play.Shown("BoostButton") || Play.Shown("AmpButton"));
		Play.Wait(10.5f);
		// After 10.5 more seconds the mute cooldown has dropped by ten, from 49 to 39.
		Assert.Equal("39", Play.Text("MuteCooldown"));
		Assert.Equal("1 : 16", Play.Text("MusicTimer"));

		Slider bar = Play.Get<Slider>("PowerBar");
		Image fill = Play.Get<Image>("PowerBarFill");
		SliderScript colours = Play.Get<SliderScript>("HUD");
		Assert.Equal(master.power, bar.value);
		Assert.Equal(colours.lowPowerColor, fill.color);
		// Power 50 must give the medium colour and 90 the high one. Each change shows after a
		// short wait, not at once.
		master.power = 50;
		Play.Wait(0.05f);
		Assert.Equal(colours.mediumPowerColor, fill.color);
		master.power = 90;
		Play.Wait(0.05f);
		Assert.Equal(colours.highPowerColor, fill.color);

		int lost = master.lostVillagers, captured = master.capturedVillagers;
		master.deadVillager = true;
		master.capturedVillager = true;
		Play.Wait(0.05f);
		Assert.Equal(lost + 1 + " lost", Play.Text("Lost"));
		Assert.Equal(captured + 1 + " captured", Play.Text("Captured"));

		ButtonScript buttons = Play.Get<ButtonScript>("ScoreBox");
		foreach (var (key, button, pressed, released) in new[] {
			(KeyCode.E, buttons.Ebutton, buttons.newColorE, buttons.oldColorE),
			(KeyCode.R, buttons.Rbutton, buttons.newColorR, buttons.oldColorR) }) {
			Play.Key(key, true);
			Assert.Equal(pressed, button.colors.normalColor);
			Play.Key(key, false);
			Assert.Equal(released, button.colors.normalColor);
		}
		// The private count field is read so the checks below hold whatever the score was.
		int score = Play.Field<int>(buttons, "count");
		Program.Command("key UpArrow");
		Assert.Equal($"Score: {score + 1}/80", Play.Text("Score"));
		// A Villager5 dropped at (430, 40, 430) must be scored within 0.2 s and then deactivated.
		GameObject villager = Play.Spawn("Villager5", new Vector3(430, 40, 430));
		Play.Wait(0.2f);
		Assert.Equal($"Score: {score + 2}/80", Play.Text("Score"));
		Assert.False(villager.activeSelf);
		Program.Command("key A");
		Assert.Same(buttons.mediumMeter, buttons.myImageComponent.sprite);
		Program.Command("key S");
		Assert.Same(buttons.lowMeter, buttons.myImageComponent.sprite);
		buttons.SetImage1();
		Assert.Same(buttons.fullMeter, buttons.myImageComponent.sprite);
		Program.Command("key Space");
		Assert.Equal("Sketch menu", Play.Text("SketchMenu"));
		Program.Command("key Space");
		Assert.False(Play.Shown("SketchMenu"));
		Program.Command("key Escape");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void Title_slides_down_lingers_then_shrinks_away() {
		Play.Level(1);
		Transform title = GameObject.Find("Title").transform;
		float y = title.position.y;
		Play.Wait(0.5f);
		// The title must have dropped at least one unit in the first half second but still be
		// above 0.2.
		Assert.InRange(title.position.y, 0.2f, y - 1);
		while (title.position.y > 0.1f) Play.Wait(1 / 60f);
		Play.Wait(0.95f);
		// After reaching the bottom it keeps full height for about a second, then shrinks over the
		// next three.
		Assert.Equal(1, title.localScale.y);
		Play.Wait(1);
		Assert.InRange(title.localScale.y, 0.1f, 0.5f);
		Play.Wait(2);
		Assert.InRange(title.localScale.y, 0.001f, 0.05f);
		Assert.Equal("Level 1", Play.Text("Title"));
	}
}
