// The level map (Levels), then the rules it rests on
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests {
	static GuardianUpgrade GU { get { return Play.Get<GuardianUpgrade>(); } }

	static int Crystals { get { return PlayerPrefs.GetInt("Crystals"); } }

	static int Lit(GameObject row) {
		return row.GetComponentsInChildren<Image>().Count(i => i.sprite.name == "barritaon");
	}

	static bool On(string button) {
		return Play.Find(button).GetComponent<Button>().enabled;
	}

	// Fade, clouds, then the menu with the crystals and the help (only Level11 can be chosen);
	// congratulations on the way back from Level44
	[Fact]
	public void MapOpens() {
		Play.Start("Levels", ("Crystals", 250));
		Play.Do("wait 0.6");
		Assert.True(Play.Shown("clouds"));
		Assert.False(Play.Shown("mainMenu") || Play.Shown("crystalsButton"));
		Play.Do("wait 0.5");
		Assert.True(Play.Shown("mainMenu") && Play.Shown("help"));
		Assert.Equal("250", Play.Text("crystalsButton"));
		Play.Do("tap Level12");
		Assert.False(Play.Shown("levelSelect"));
		Play.Do("wait 3");
		Assert.Null(Play.Find("clouds"));
		Assert.Equal(1, PlayerPrefs.GetInt("Rate"));

		Play.Start("Level44");
		Play.Do("wait 1\nkey V\nwait 1\ntap victory_home\nwait 2.2");
		Assert.Equal("Levels", Application.loadedLevelName);
		Assert.True(Play.Shown("rate") && !Play.Shown("mainMenu") && !Play.Shown("help"));
		Assert.Equal("Congratulations!", Play.Text("rateTitle"));
		Assert.DoesNotContain("Error:", Play.Out.ToString());
	}

	// A level's panel; difficulty cycles and is saved; mode toggles; Start fades out to load it
	[Fact]
	public void LevelChoice() {
		Play.Start("Levels", ("Level11", 3), ("Level12", 3), ("Difficulty", 1));
		Play.Do("wait 1.1\ntap Level12");
		Assert.True(Play.Shown("levelSelect") && !Play.Shown("mainMenu"));
		Assert.Equal("Goblin Hills", Play.Text("levelName"));
		Assert.Equal("Level12", Play.Sprite("levelAvatar"));
		Assert.Equal("Hard", Play.Text("difficulty"));
		Play.Do("tap difficulty");
		Assert.Equal(("Insane", 2, 2), (Play.Text("difficulty"), SV.difficulty, PlayerPrefs.GetInt("Difficulty")));
		Play.Do("tap difficulty");
		Assert.Equal(("Normal", 0, 0), (Play.Text("difficulty"), SV.difficulty, PlayerPrefs.GetInt("Difficulty")));
		Play.Do("tap gameMode");
		Assert.Equal(("GUARDIAN", GameMode.Survival), (Play.Text("gameMode"), SV.gameMode));
		Play.Do("tap gameMode");
		Assert.Equal(("CAMPAIGN", GameMode.Levels), (Play.Text("gameMode"), SV.gameMode));
		Play.Do("tap startLevel");
		Assert.True(Play.Shown("loading") && !Play.Shown("levelSelect"));
		Assert.Equal("Level12", GuardianUpgrade.currentLevelName);
	}

	// The guardian's bars and cost; the upgrade takes crystals and is saved; too few open the shop
	[Fact]
	public void GuardianUpgrades() {
		Play.Start("Levels", ("Crystals", 150));
		Play.Do("wait 1.1\ntap upgrades");
		Assert.True(Play.Shown("guardians"));
		Assert.Equal(("Pepo", "Level 1", "100"), (Play.Text("guardianName"), Play.Text("currentLevel"), Play.Text("guardianUpgradeCost")));
		Assert.Equal(6, Lit(GU.currentLevelProps.health));
		Play.Do("tap guardianUpgrade");
		Assert.Equal((50, 1, 1), (Crystals, PlayerPrefs.GetInt("Pepo"), SV.upgGuardians["Pepo"]));
		Assert.Equal(("Level 2", "200"), (Play.Text("currentLevel"), Play.Text("guardianUpgradeCost")));
		Play.Do("tap guardianUpgrade");
		Assert.Equal((50, 1), (Crystals, PlayerPrefs.GetInt("Pepo")));
		Assert.True(Play.Shown("shop") && !Play.Shown("guardians"));
	}

	// Bought, purchasable and locked slots; buying the purchasable one; too few crystals open the shop
	[Fact]
	public void TowerUpgrades() {
		Play.Start("Levels", ("Crystals", 250), ("Arbalet", 1));
		Play.Do("wait 1.1\ntap towers");
		Assert.True(Play.Shown("upgradeLevels") && !Play.Shown("upgradeProps"));
		Assert.Equal(new[] { "damage", "arange active", "icosts locked" }, new[] { "damage", "range", "costs" }.Select(Play.Sprite));
		Assert.Equal("200", Play.Text("cost"));
		Play.Do("tap towerUpgrade");
		Assert.Equal((50, 2, 2), (Crystals, PlayerPrefs.GetInt("Arbalet"), SV.upgTowers["Arbalet"]));
		Assert.Equal(new[] { "range", "acosts active" }, new[] { "range", "costs" }.Select(Play.Sprite));
		Assert.Equal("350", Play.Text("cost"));
		Play.Do("tap towerUpgrade");
		Assert.Equal((50, 2), (Crystals, PlayerPrefs.GetInt("Arbalet")));
		Assert.True(Play.Shown("shop") && !GU.panels.towers.activeSelf);
	}

	// Two pages of enemies with their ratings
	[Fact]
	public void Encyclopedia() {
		Play.Start("Levels");
		Play.Do("wait 1.1\ntap encyclopedia");
		GuardianUpgrade.enemProps e = GU.enemyProps;
		Assert.True(Play.Shown("block1") && !Play.Shown("block2"));
		Assert.Equal(("Goblin", "Weak", "Low", "Average", "5", "1", "None"), (Play.Text("title"), e.health.text, e.damage.text, e.speed.text, e.gold.text, e.life.text, e.armor.text));
		Play.Do("tap Skeleton");
		Assert.Equal(("Skeleton", "Active", "shieldon"), (Play.Text("title"), e.armor.text, e.armorIcon.sprite.name));
		Play.Do("tap encycPage2");
		Assert.True(Play.Shown("block2") && !Play.Shown("block1"));
		Assert.Equal(("Dragon", "Heavy", "Very high", "50", "3"), (Play.Text("title"), e.health.text, e.damage.text, e.gold.text, e.life.text));
	}

	// The achievements panel and the games service's achievements
	[Fact]
	public void Achievements() {
		Play.Start("Levels");
		string o = Play.Do("wait 1.1\ntap achievments");
		Assert.True(Play.Shown("archievements") && !Play.Shown("mainMenu"));
		Assert.Contains("Play Games: achievements shown", o);
	}

	// The rewarded video and the Facebook share give 300 crystals; the share again only after a day
	[Fact]
	public void Shop() {
		Play.Start("Levels", ("Crystals", 100));
		Play.Do("wait 1.1\ntap crystalsButton\nwait 0.1");
		Assert.True(Play.Shown("shop"));
		Assert.Equal("Watch a video for 300 crystals", Play.Text("videoAd"));
		Assert.Equal("500", Play.Text("crystals500"));
		Play.Do("tap videoAd");
		Assert.Equal(400, Crystals);
		Assert.True(On("facebook"));
		Play.Do("tap facebook\nwait 0.1");
		Assert.Equal((700, 700), (Crystals, SV.crystals));
		Assert.False(On("facebook"));
		Assert.Equal("700", Play.Text("crystalsButton"));
		Play.Start("Levels", ("LastTimeShareFacebook", (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 86000));
		Play.Do("wait 1.1\ntap store\nwait 0.1");
		Assert.False(On("facebook"));
		// a skipped Unity Ads video, with no AdColony video in the zone, gives nothing
		Play.Get<IAPManager>().zoneID = "none";
		UnityEngine.Advertisements.Advertisement.testSkipped = true;
		Play.Do("tap videoAd");
		Assert.Equal(0, Crystals);
	}

	// Close and Escape close a panel; Escape on the bare map goes back to MainMenu
	[Fact]
	public void BackAndEscape() {
		Play.Start("Levels");
		Play.Do("wait 1.1\ntap encyclopedia\ntap closeEncyc");
		Assert.True(Play.Shown("mainMenu") && !Play.Shown("enciclopedia"));
		Play.Do("tap towers\nkey Escape");
		Assert.True(Play.Shown("mainMenu") && !GU.panels.towers.activeSelf);
		Play.Do("key Escape");
		Assert.True(Play.Shown("loading"));
		Play.Do("wait 1.1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	// Loading stops the intro music and loads the chosen level
	[Fact]
	public void LoadingLoadsLevel() {
		Play.Start("Levels");
		Play.Do("wait 1.1\ntap Level11\ntap startLevel");
		AudioSource music = GameObject.FindWithTag("Intro").GetComponent<AudioSource>();
		for (int i = 0; Application.loadedLevelName != "Loading"; i++) {
			Assert.True(i < 60 && music.isPlaying);
			Play.Do("wait 0.03");
		}
		Play.Do("wait 0.03");
		Assert.Equal("Level11", Application.loadedLevelName);
		Assert.False(music.isPlaying);
		Assert.DoesNotContain("Error:", Play.Out.ToString());
	}

	// Only a slot whose sprite says "active" can be bought ("... locked" and bought ones not); all bought: none, and says so
	[Fact]
	public void PurchasableSlot() {
		Play.Start("Levels", ("Arbalet", 2), ("Thunder", 6), ("Props", 3));
		Play.Do("wait 1.1\ntap towers");
		foreach ((string slot, bool buy) in new[] { ("damage", false), ("extra", false), ("costs", true) }) {
			Play.Do("tap " + slot);
			Assert.Equal(buy, Play.Shown("towerUpgrade"));
		}
		Assert.Equal("350", Play.Text("cost"));
		Play.Do("tap thunder");
		Assert.False(Play.Shown("towerUpgrade"));
		Assert.Equal("Every upgrade bought.", Play.Text("levelDesc"));
		Play.Do("tap props");
		Assert.True(Play.Shown("upgradeProps") && Play.Shown("towerUpgrade"));
		Assert.Equal(("ahealth active", "500"), (Play.Sprite("health"), Play.Text("cost")));
		Play.Do("tap totalMana");
		Assert.False(Play.Shown("towerUpgrade"));
	}

	// Lit bars for a known level and the next, the damage floor of one bar, the top level hides the upgrade
	[Fact]
	public void GuardianBars() {
		Play.Start("Levels", ("Tiko", 1), ("Pepo", 4));
		Play.Do("wait 1.1\ntap upgrades\ntap tiko");
		GuardianUpgrade.curLvlProps c = GU.currentLevelProps;
		GuardianUpgrade.nxtLvlProps n = GU.nextLevelProps;
		Assert.Equal(new[] { 4, 4, 7, 5, 6 }, new[] { c.health, c.damage, c.speed, c.mana, c.special }.Select(Lit));
		Assert.Equal(new[] { 5, 5, 8, 6, 7 }, new[] { n.health, n.damage, n.speed, n.mana, n.special }.Select(Lit));
		GU.guardianScript.guardianAI[0].GetUpgLevel(4).damages = new float[] { 0, 0, 0.5f };
		Play.Do("tap pepo");
		Assert.Equal(("Level 5", 1), (Play.Text("currentLevel"), Lit(c.damage)));
		Assert.True(Play.Shown("maxLevel") && !Play.Shown("guardianNextLevel") && !Play.Shown("guardianUpgrade"));
	}

	// A first Level11 keeps normal difficulty; guardian mode without three stars warns and hides Start
	[Fact]
	public void DifficultyAndModeLocks() {
		Play.Start("Levels", ("Difficulty", 2));
		Play.Do("wait 1.1\ntap Level11\ntap difficulty");
		Assert.Equal(("Normal", 0, 2), (Play.Text("difficulty"), SV.difficulty, PlayerPrefs.GetInt("Difficulty")));
		Play.Start("Levels", ("Level11", 2), ("Difficulty", 2));
		Play.Do("wait 1.1\ntap Level11");
		Assert.Equal(("Insane", 2), (Play.Text("difficulty"), SV.difficulty));
		Play.Do("tap difficulty\ntap gameMode");
		Assert.Equal(("Normal", 0), (Play.Text("difficulty"), PlayerPrefs.GetInt("Difficulty")));
		Assert.True(Play.Shown("warning") && !Play.Shown("startLevel"));
		Play.Do("tap gameMode");
		Assert.True(!Play.Shown("warning") && Play.Shown("startLevel"));
		Play.Start("Levels", ("Level11", 3));
		Play.Do("wait 1.1\ntap Level11\ntap gameMode");
		Assert.True(!Play.Shown("warning") && Play.Shown("startLevel"));
	}

	// The rate prompt on the sixth start once Level13 is won; yes postpones it by 1000 starts, no by 20
	[Fact]
	public void RatePrompt() {
		foreach ((int rate, int level13, string tap, int after) in new[] { (4, 1, null, 5), (5, 0, null, 6), (5, 1, "rateYes", -1000), (5, 1, "rateNo", -20) }) {
			Play.Start("Levels", ("Rate", rate), ("Level11", 1), ("Level13", level13));
			Play.Do("wait 1.1");
			Assert.Equal(tap != null, Play.Shown("rate"));
			Assert.Equal(tap == null, Play.Shown("mainMenu"));
			if (tap != null) {
				Assert.Equal("Rate the game", Play.Text("rateTitle"));
				Play.Do("tap " + tap);
				Assert.True(Play.Shown("mainMenu") && !Play.Shown("rate"));
			}
			Assert.Equal(after, PlayerPrefs.GetInt("Rate"));
		}
	}

	// The store answers unpaid: nothing; paid: its crystals and Contributor, once though an earlier
	// scene had its own shop; prices from the store's inventory
	[Fact]
	public void Store() {
		Play.Start("Levels", ("Crystals", 10));
		Assert.Contains("purchaseFailedEvent", Play.Do("wait 1.1\ntap store\ntap crystals500"));
		Assert.Equal((10, 0), (Crystals, PlayerPrefs.GetInt("Contributor")));
		List<iap> items = Play.Get<IAPManager>().iaps;
		Assert.Equal(("$0.99", "$1.99"), (items[0].priceLabel.text, items[1].priceLabel.text));
		GoogleIAB.testPaid = true;
		Play.Do("key Escape\nkey Escape\nwait 1.1\ntap startButton\nwait 1.7\ntap store\ntap crystals1200");
		Assert.Equal("Levels", Application.loadedLevelName);
		Assert.Equal((1210, 1210, 1), (Crystals, SV.crystals, PlayerPrefs.GetInt("Contributor")));
	}
}
