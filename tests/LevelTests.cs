// A level, played through the level scene as the start builds it
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Frames and objects the level tests need beyond Play
public class Lv {
	// The pause menu reads and changes the volume, a device value: each test starts it at full
	public Lv() { AudioListener.volume = 1f; }

	// Active or not
	public static GameObject Any(string name) { return Engine.SceneObjects.FirstOrDefault(o => o.name == name); }

	/// <summary>
	/// Runs frames until done returns true or seconds * 30 frames have passed, counting 30 frames
	/// to a second as Hints does, so the default 60 allows at most 1800 frames. done is checked
	/// before each frame, so a condition that already holds runs none. A timeout returns quietly,
	/// and the caller's next asserts are what fail.
	/// </summary>
	public static void Until(Func<bool> done, float seconds = 60) {
		for (int i = 0; i < seconds * 30 && !done(); i++) Engine.Frame();
	}

	/// <summary>
	/// Gold as a float. For example, building an Arbalet takes the starting 100 down to 60.
	/// </summary>
	public static float Gold { get { return GameHandler.resources; } }
	/// <summary>
	/// The names of the grid spots that hold a tower, read from the scene's GridManager at each
	/// call. It is empty again once the only tower is sold.
	/// </summary>
	public static List<string> Grids { get { return Play.Get<GridManager>().GridList; } }

	/// <summary>
	/// Passes only if nothing written to Play.Out so far contains "Error:", so a test calls it last
	/// to cover everything it did.
	/// </summary>
	public static void NoError() { Assert.DoesNotContain("Error:", Play.Out.ToString()); }
}

/// <summary>
/// xUnit builds a new instance for each test, so the Lv constructor sets the volume back to 1
/// before every one of these tests.
/// </summary>
public class LevelTests : Lv {
	/// <summary>
	/// Places an Arbalet on Grid1 once the 2-second opening has passed. It costs 40 of the starting
	/// 100 gold, leaving the 60 that BuildTower checks.
	/// </summary>
	const string Build = "wait 2\ntap Grid1\ntap arbalet\ntap TowerButton";
	/// <summary>
	/// Places Zagi at 5 5 through the video button, so no mana is needed, as Guardians shows.
	/// </summary>
	const string FreeZagi = "tap zagi\ntap VideoButton\ntap 5 5";

	[Fact]
	public void LevelOpens() {
		Play.Start("Level12", ("Props", 4), ("Zagi", 3));
		// At 0.6 s the clouds are up and the HUD is not yet shown; by 2.1 s the labels hold their
		// values; by 4.1 s the clouds are gone.
		Play.Do("wait 0.6");
		Assert.True(Play.Shown("clouds"));
		Assert.False(Play.Shown("HUD"));
		Play.Do("wait 1.5");
		// the property slots: gold x1.2, lives x1.5; Zagi's level-3 price
		Assert.Equal("120", Play.Text("goldLabel"));
		Assert.Equal("15", Play.Text("livesLabel"));
		Assert.Equal("0/3", Play.Text("waveLabel"));
		// Zagi's 55 here compares with the 40 that GuardianButtons divides by when no Zagi level
		// is stored.
		Assert.Equal(new float[] { 30, 55, 50, 70 }, Play.Get<GUILogic>().guardianPrices);
		// 1 << 13 is 8192, a mask with only layer 13 set.
		Assert.Equal(1 << 13, SV.gridMask);
		Assert.Null(Lv.Any("help"));
		Assert.True(GameObject.FindWithTag("Intro").GetComponent<AudioSource>().isPlaying);
		Play.Do("wait 2");
		Assert.False(Play.Shown("clouds"));
		Lv.NoError();
	}

	[Fact]
	public void BuildTower() {
		Play.Start("Level12");
		Play.Do(Build + "\nwait 1");
		Transform tower = Play.Find("Arbalet").transform;
		// A second after it is bought, the tower still sits below ground. By the next second it
		// stands at y 0 on the spot.
		Assert.InRange(tower.position.y, -2f, -0.1f);
		Assert.Equal(60, Lv.Gold);
		Assert.Equal(new[] { "Grid1" }, Lv.Grids);
		Play.Do("wait 1");
		Assert.Equal(new Vector3(12, 0, 24), tower.position);
		Assert.Equal(new Vector3(12, 0, 24), Play.Find("Grid1").transform.position);
		Assert.Equal("gridFull", Play.Find("Grid1").renderer.material.name);
		Assert.True(tower.GetComponent<TowerBase>().enabled);
		Assert.Equal("60", Play.Text("goldLabel"));
		Lv.NoError();
	}

	[Fact]
	public void TowerMenuUpgradeSell() {
		Play.Start("Level12");
		Play.Do(Build + "\nwait 2\ntap Arbalet");
		Assert.Equal("Average", Play.Text("label1"));
		// Sell is half of the tower's cost so far: 40 / 2 = 20. After the 30 upgrade it is (40 +
		// 30) / 2 = 35, and selling takes the gold from 30 to 65.
		Assert.Equal("20", Play.Text("SellButton"));
		Assert.Equal("30", Play.Text("UpgradeButton"));
		Assert.True(Play.Find("Arbalet").GetComponent<TowerBase>().rangeInd.renderer.enabled);
		Play.Do("tap UpgradeButton");
		Assert.Equal(1, Play.Find("Arbalet").GetComponent<Upgrade>().curLvl);
		Assert.Equal(30, Lv.Gold);
		Assert.Equal("Moderate", Play.Text("label1"));
		Assert.Equal("35", Play.Text("SellButton"));
		Play.Do("tap SellButton\nwait 0.1");
		Assert.Equal(65, Lv.Gold);
		Assert.Empty(Lv.Grids);
		Assert.Null(Play.Find("Arbalet"));
		Assert.Equal("gridFree", Play.Find("Grid1").renderer.material.name);
		Lv.NoError();
	}

	[Fact]
	public void Guardians() {
		Play.Start("Level12");
		// too little mana for Zagi: a video gives him free, a skipped one doesn't
		UnityEngine.Advertisements.Advertisement.testSkipped = true;
		// With testSkipped set, the video counts as skipped, so the tap at 5 5 places nothing.
		Play.Do("wait 2\ntap zagi\ntap VideoButton\ntap 5 5");
		Assert.Null(Play.Find("Zagi"));
		UnityEngine.Advertisements.Advertisement.testSkipped = false;
		Play.Do("tap zagi");
		Assert.Contains("DISABLED", Play.Sprite("GuardianButton"));
		float mana = GameHandler.mana;
		Play.Do("tap VideoButton\ntap 5 5");
		// The guardian stands at the tapped x and z, at a height of 0.2.
		Assert.Equal(new Vector3(5, 0.2f, 5), Play.Find("Zagi").transform.position);
		Assert.True(GameHandler.mana > mana);
		// Pepo for 30 mana
		Play.Do("wait 6\ntap pepo\ntap GuardianButton");
		mana = GameHandler.mana;
		Play.Do("tap 5 12");
		Assert.Equal(new Vector3(5, 0.2f, 12), Play.Find("Pepo").transform.position);
		// Mana keeps rising while the test runs, as the Zagi check above shows, so the drop across
		// the tap can be a little under 30.
		Assert.InRange(mana - GameHandler.mana, 29.9f, 30f);
		// -1 means no guardian is selected once the one chosen has been placed.
		Assert.Equal(-1, GUIImpl.selectedGuardianIndex);
		Lv.NoError();
	}

	[Fact]
	public void MoveGuardian() {
		Play.Start("Level12");
		Play.Do("wait 2\n" + FreeZagi + "\nwait 1\ntap Zagi");
		GuardianAI zagi = Play.Find("Zagi").GetComponent<GuardianAI>();
		Assert.Equal("Zagi", Play.Text("towerName"));
		Assert.True(zagi.rangeInd.renderer.enabled);
		Play.Do("tap 14 6\nwait 1");
		// Zagi set out from x 5 toward x 14, so after 1 s he is partway there and his range ring
		// is hidden. After 3 s more he is within 1 of the target and his Path is used up.
		Assert.InRange(zagi.transform.position.x, 6f, 12f);
		Assert.False(zagi.rangeInd.renderer.enabled);
		Play.Do("wait 3");
		Assert.InRange(Vector3.Distance(zagi.transform.position, new Vector3(14, 0.2f, 6)), 0f, 1f);
		Assert.Empty(zagi.Path);
		Lv.NoError();
	}

	[Fact]
	public void Battle() {
		Play.Start("Level12");
		Play.Do(Build + "\ntap zagi\ntap VideoButton\ntap 20 14\nwait 2\ntap startBattle\nwait 4");
		Assert.Equal("1/3", Play.Text("waveLabel"));
		Assert.Equal(2, GameHandler.enemiesAlive);
		// guardianDied is a static field that can carry over from earlier tests in the same
		// process, so only the rise by one is checked.
		int died = GameHandler.guardianDied;
		Play.Do("wait 96");
		// the tower and Zagi shot, Zagi fought and died, kills paid, some got through
		Assert.NotNull(Lv.Any("ArbaletShot 1"));
		Assert.NotNull(Lv.Any("ZagiShot 2"));
		Assert.Equal(died + 1, GameHandler.guardianDied);
		Assert.Null(Lv.Any("Zagi"));
		Assert.True(Lv.Gold > 60);
		Assert.InRange(GameHandler.lives, 1, 9);
		Assert.True(GameHandler.gameWon);
		Assert.Equal(3, GameHandler.wave);
		Lv.NoError();
	}

	[Fact]
	public void EnemyInfo() {
		Play.Start("Level12");
		// The difficulty is set after Start but before the 2-second opening passes.
		SV.difficulty = 2;
		Play.Do("wait 2\ntap startBattle\nwait 2\ntap Goblin 1");
		Assert.Equal("Goblin", Play.Text("towerName"));
		Assert.Equal("Goblin", Play.Sprite("avatar"));
		Assert.Equal("Low", Play.Text("label1"));
		Assert.Equal("Average", Play.Text("label2"));
		// insane: twice the health
		Assert.Equal("Moderate", Play.Text("label3"));
		Assert.Equal("5", Play.Text("label5"));
		Assert.Equal("1", Play.Text("label6"));
		Assert.False(Play.Shown("SellButton"));
		Assert.True(Play.Find("Goblin 1").GetComponent<TweenMove>().rangeInd.renderer.enabled);
		Lv.NoError();
	}

	[Fact]
	public void Pause() {
		Play.Start("Level12");
		Play.Do("wait 2\ntap button_pause");
		Assert.True(Play.Shown("pause"));
		// Pausing slows time to 0.0001 rather than stopping it; a defeat uses 0.001.
		Assert.Equal(0.0001f, Time.timeScale);
		Assert.Equal("audi1", Play.Sprite("button_sound"));
		var volumes = new List<float>();
		for (int i = 0; i < 4; i++) {
			Play.Do("tap button_sound");
			volumes.Add(AudioListener.volume);
		}
		// Each tap lowers the volume by a third and wraps from 0 back to 1, so four taps return to
		// where the Lv constructor set it.
		Assert.Equal(new[] { 0.66f, 0.33f, 0f, 1f }, volumes);
		Play.Do("tap button_music\ntap pause_language");
		Assert.Equal(1, PlayerPrefs.GetInt("Music"));
		Assert.True(GameObject.FindWithTag("Intro").GetComponent<AudioSource>().mute);
		Assert.Equal("Spanish", Play.Sprite("pause_language"));
		Assert.Equal("Spanish", PlayerPrefs.GetString("Language"));
		Assert.Equal("Spanish", I2.Loc.LocalizationManager.CurrentLanguage);
		// The second music tap unmutes. One tap took the language from English to Spanish and six
		// more bring it back to English, so the languages cycle in 7 taps.
		Play.Do("tap button_music\ntap pause_language\ntap pause_language\ntap pause_language\ntap pause_language\ntap pause_language\ntap pause_language");
		Assert.False(GameObject.FindWithTag("Intro").GetComponent<AudioSource>().mute);
		Assert.Equal("English", Play.Sprite("pause_language"));
		Play.Do("tap pause_resume");
		Assert.False(Play.Shown("pause"));
		Assert.Equal(1f, Time.timeScale);
		// Escape opens the pause panel and a second Escape closes it, leaving the HUD shown.
		Play.Do("key Escape");
		Assert.True(Play.Shown("pause"));
		Play.Do("key Escape");
		Assert.False(Play.Shown("pause"));
		Assert.True(Play.Shown("HUD"));
		Play.Do("tap button_pause\ntap pause_home\nwait 1.5");
		Assert.Equal("Levels", Application.loadedLevelName);
		Lv.NoError();
	}

	[Fact]
	public void Victory() {
		Play.Start("Level12", ("Crystals", 10));
		// The victory panel shows between 0.5 s and 1.1 s after the win.
		Play.Do("wait 2\nkey V\nwait 0.5");
		Assert.False(Play.Shown("victory"));
		Play.Do("wait 0.6");
		Assert.True(Play.Shown("victory"));
		Assert.False(Play.Shown("crystals"));
		Assert.Equal(3, PlayerPrefs.GetInt("Level12"));
		// Three stars at 7 crystals each add 21 to the 10 stored.
		Assert.Equal(31, PlayerPrefs.GetInt("Crystals"));
		Assert.Equal("star3", Play.Get<GUIImpl>().images.stars.sprite.name);
		Play.Do("wait 3");
		Assert.Equal("7", Play.Text("crystals"));
		Assert.Equal("21", Play.Text("totalCrystals"));
		// the video: 20% more
		Play.Do("tap showAd\nwait 0.2");
		// The video shows 21 x 1.2 = 25.2 and stores 4 more crystals, 35 in all.
		Assert.Equal(35, PlayerPrefs.GetInt("Crystals"));
		Assert.Equal("25.2", Play.Text("totalCrystals"));
		Assert.Equal("Thank you!", Play.Text("showAd"));
		Lv.NoError();
		// a skipped Unity Ads video, with no AdColony video in the zone, adds nothing
		Play.Start("Level12", ("Crystals", 10));
		Play.Do("wait 2");
		// With no video in this zone and the Unity Ads video skipped, neither source pays, so the
		// stored 31 stays.
		Play.Get<VideoAdManager>().zoneID = "none";
		UnityEngine.Advertisements.Advertisement.testSkipped = true;
		Play.Do("key V\nwait 4\ntap showAd\nwait 0.2");
		Assert.Equal(31, PlayerPrefs.GetInt("Crystals"));
		Assert.Equal("21", Play.Text("totalCrystals"));
	}

	[Fact]
	public void Defeat() {
		Play.Start("Level12");
		Play.Do(Build + "\nkey D\nwait 1.1");
		Assert.True(Play.Shown("defeat"));
		Assert.Equal(0.001f, Time.timeScale);
		// The tip must be one of the localized texts tip0 to tip6, and not a bare key that
		// contains "tip".
		Assert.Contains(Play.Text("tip"), Enumerable.Range(0, 7).Select(i => I2.Loc.ScriptLocalization.Get("tip" + i)));
		Assert.DoesNotContain("tip", Play.Text("tip"));
		// Reloading restarts the level from scratch: time at 1, no towers and 100 gold.
		Play.Do("tap defeat_reload\nwait 1.5");
		Assert.Equal("Level12", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Lv.Grids);
		Assert.Equal(100, Lv.Gold);
		Lv.NoError();
	}

	// The hints in the order they first show, frame by frame
	static List<string> Hints(string lines) {
		// Each "wait s" line becomes s x 30 single frames, and every other line is run once. After
		// each step, the names of active children of help are added in the order they first
		// appear. Lv.Any("help") is null on Level12, so this works only on a level that has help,
		// such as Level11.
		var seen = new List<string>();
		foreach (string line in lines.Split('\n')) {
			int frames = line.StartsWith("wait") ? (int)(float.Parse(line.Substring(5)) * 30) : 1;
			for (int i = 0; i < frames; i++) {
				if (line.StartsWith("wait")) Engine.Frame();
				else Play.Do(line);
				foreach (Transform t in Lv.Any("help").transform)
					if (t.gameObject.activeSelf && !seen.Contains(t.name)) seen.Add(t.name);
			}
		}
		return seen;
	}

	[Fact]
	public void Tutorial() {
		Play.Start("Level11");
		var hints = Hints(Build + "\ntap startBattle\nwait 10");
		// the first enemy's hint pauses until the next tap
		Assert.Equal(0.0001f, Time.timeScale);
		// Except drops the hints already seen, so each name is listed once, in the order it first
		// showed.
		hints.AddRange(Hints("tap 5 5\nwait 25\ntap pepo\ntap GuardianButton\nwait 0.1\ntap 5 5\nwait 20\ntap Arbalet").Except(hints));
		Assert.Equal(new[] { "towerBase", "towerButton", "towerBuy", "startBattle", "mana", "enemy", "crystal", "guardianButton", "wave", "life",
			"gold", "speed", "buyGuardian", "road", "zoom", "rotate", "upgradeTower", "sellTower", "upgradeTower2" }, hints);
		Assert.Equal(1f, Time.timeScale);
		Lv.NoError();
	}

	[Fact]
	public void GuardianButtons() {
		Play.Start("Level12");
		Play.Do("wait 2");
		Image pepo = Play.Find("pepo").GetComponent<Image>(), zagi = Play.Find("zagi").GetComponent<Image>();
		// Each guardian button's fill follows mana over that guardian's price, 30 for Pepo and 40
		// for Zagi. The fill may run up to 0.1 mana behind.
		Assert.InRange(pepo.fillAmount * 30 - GameHandler.mana, -0.1f, 0f);
		Assert.InRange(zagi.fillAmount * 40 - GameHandler.mana, -0.1f, 0f);
		// Pepo's 30 mana: full, and a punch
		Lv.Until(() => pepo.fillAmount == 1);
		// iTween.PunchScale swings the scale and sets it back exactly when it ends, so the button
		// is punched at 0.2 s and back to Vector3.one 1 s later.
		Play.Do("wait 0.2");
		Assert.NotEqual(Vector3.one, pepo.transform.localScale);
		Assert.Equal(Vector3.one, zagi.transform.localScale);
		Play.Do("wait 1");
		Assert.Equal(Vector3.one, pepo.transform.localScale);
		// armed: the panel blinks
		Play.Do("tap pepo\ntap GuardianButton");
		Transform panel = Play.Find("GuardiansPanel").transform;
		var scales = new List<float>();
		// Thirty frames cover a second of the blink. Skip(1) makes the check see the scale come
		// back to 1, not just start there.
		for (int i = 0; i < 30; i++) {
			Engine.Frame();
			scales.Add(panel.localScale.x);
		}
		Assert.InRange(scales.Min(), 0.89f, 0.91f);
		Assert.Contains(1f, scales.Skip(1));
		Play.Do("tap 5 5");
		// Placing the guardian sets the panel's scale back to one.
		Assert.Equal(Vector3.one, panel.localScale);
		Lv.NoError();
	}

	[Fact]
	public void Effects() {
		Play.Start("Level12");
		Play.Do(Build + "\n" + FreeZagi + "\nwait 2\ntap startBattle\nwait 3.3");
		// The river scrolls at -0.5 per second. The torch steps through 24 frames at 10 a second;
		// for example, at t = 5.3 it shows frame 53 % 24 = 5, an offset of 5/24.
		Assert.Equal(-Time.time * 0.5f, Play.Find("River").renderer.material.mainTextureOffset.x, 4);
		Assert.Equal((int)(Time.time * 10) % 24 / 24f, Play.Find("Torch").renderer.material.mainTextureOffset.x, 4);
		Assert.Equal("FPS - 30.00", Play.Text("FPS"));
		// a walking guardian turns; its blob keeps facing down
		Play.Do("tap Zagi\ntap 12 8\nwait 0.3");
		Transform zagi = Play.Find("Zagi").transform;
		Assert.NotEqual(Quaternion.identity, zagi.rotation);
		// The blob's forward stays Vector3.down, within 1e-5, while its guardian turns.
		Assert.InRange(Vector3.Distance(Vector3.down, zagi.GetComponentInChildren<RepositionBlob>().transform.forward), 0f, 1e-5f);
		// the tower's shot: no trail once back in the pool, its trail again when shot anew
		GameObject shot = null;
		// shot is assigned inside the lambda, so when the wait ends it holds the pooled shot, now
		// inactive.
		Lv.Until(() => (shot = Lv.Any("ArbaletShot 1")) != null && !shot.activeSelf);
		TrailRenderer trail = shot.GetComponent<TrailRenderer>();
		Assert.Equal((0f, 0f), (trail.startWidth, trail.endWidth));
		Lv.Until(() => shot.activeSelf);
		// Reused from the pool, the shot gets its trail width back.
		Assert.Equal(0.3f, trail.startWidth);
		Lv.NoError();
	}
}
