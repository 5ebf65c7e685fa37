// The rules a level rests on: prices, grid spots, rewards and stars, the DISABLED sprites, lives, gold
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelRuleTests : Lv {
	[Fact]
	public void PricesWithTowerFactors() {
		// five Arbalet slots: upgrades cost x0.9, sell factor 0.5 (a quarter lost, not half)
		Play.Start("Level12", ("Arbalet", 5));
		Play.Do("wait 2\ntap Grid1\ntap arbalet");
		Assert.Equal("40", Play.Text("TowerButton"));
		Play.Do("tap TowerButton\nwait 2\ntap Arbalet");
		Assert.Equal(60, Lv.Gold);
		Assert.Equal("30", Play.Text("SellButton"));
		Assert.Equal("27", Play.Text("UpgradeButton"));
		Play.Do("tap UpgradeButton\nwait 0.1");
		Assert.Equal(33, Lv.Gold);
		Assert.Equal("50", Play.Text("SellButton"));
		Assert.Equal("45", Play.Text("UpgradeButton"));
		// 33 gold for a 45 upgrade: not affordable, the tap does nothing
		Assert.Equal("towerUpgradeOff DISABLED", Play.Sprite("UpgradeButton"));
		Play.Do("tap UpgradeButton");
		Upgrade upgrade = Play.Find("Arbalet").GetComponent<Upgrade>();
		Assert.Equal((1, 33f), (upgrade.curLvl, Lv.Gold));
		// with gold enough, to the top level: no upgrade is offered there
		GameHandler.resources = 100;
		Play.Do("wait 0.1\ntap UpgradeButton");
		Assert.Equal((2, 55f), (upgrade.curLvl, Lv.Gold));
		Assert.False(Play.Shown("UpgradeButton"));
		Assert.Equal("84", Play.Text("SellButton"));
		Lv.NoError();
	}

	[Fact]
	public void GridSpotsTakenAndFreed() {
		Play.Start("Level12");
		// the taken Grid1 beside its tower: no tower menu
		Play.Do("wait 2\ntap Grid1\ntap arbalet\ntap TowerButton\nwait 2\ntap 13.8 25.8");
		Assert.False(Play.Shown("TowersPanel"));
		Assert.False(Play.Shown("tooltip"));
		// sold once, though its sell button stays (a second tap meets the destroyed tower, as in the engine)
		Play.Do("tap Arbalet\ntap SellButton\nwait 0.1\ntap SellButton");
		Assert.Equal(80, Lv.Gold);
		Assert.All(Play.Out.ToString().Split('\n').Where(l => l.StartsWith("Error:")), l => Assert.Contains("'Upgrade' has been destroyed", l));
		// free again, it takes a new tower
		Play.Do("tap Grid1");
		Assert.True(Play.Shown("TowersPanel"));
		Play.Do("tap thunder\ntap TowerButton\nwait 2");
		Assert.Equal(new[] { "Grid1" }, Lv.Grids);
		Assert.Equal(new Vector3(12, 0, 24), Play.Find("Thunder").transform.position);
		Assert.Equal(20, Lv.Gold);
	}

	[Fact]
	public void VictoryRewardAndStars() {
		// campaign, won with 2 stars after a 3-star best: the best is kept, 2 x 7 crystals paid
		Play.Start("Level12", ("Level12", 3));
		Play.Do("wait 2\ntap Grid1\ntap arbalet\ntap TowerButton\ntap Grid2\ntap arbalet\ntap TowerButton\nwait 2\ntap startBattle\nwait 90");
		Assert.Equal(2, GameHandler.stars);
		Assert.True(Play.Shown("victory"));
		Assert.Equal((3, 14), (PlayerPrefs.GetInt("Level12"), PlayerPrefs.GetInt("Crystals")));
		// survival: 4 stored, one star's reward
		Play.Start("Level12");
		SV.gameMode = GameMode.Survival;
		Play.Do("wait 2\nkey V\nwait 2");
		Assert.Equal((4, 7), (PlayerPrefs.GetInt("Level12"), PlayerPrefs.GetInt("Crystals")));
		Assert.Equal("star1", Play.Get<GUIImpl>().images.stars.sprite.name);
		Assert.Equal("1", Play.Text("stars"));
		// five property slots: crystals x1.5
		Play.Start("Level12", ("Props", 5));
		Play.Do("wait 2\nkey V\nwait 4");
		Assert.Equal(31, PlayerPrefs.GetInt("Crystals"));
		Assert.Equal("50%", Play.Text("extra"));
		Assert.Equal("32", Play.Text("totalCrystals"));
		Lv.NoError();
	}

	[Fact]
	public void DisabledWithoutGoldOrMana() {
		Play.Start("Level12");
		// 20 gold left for a 100 cannon
		Play.Do("wait 2\ntap Grid1\ntap catapult\ntap TowerButton\nwait 1\ntap Grid2\ntap cannon");
		Assert.Equal("palomitaOff DISABLED", Play.Sprite("TowerButton"));
		Play.Do("tap TowerButton\nwait 1");
		Assert.Equal(new[] { "Grid1" }, Lv.Grids);
		Assert.Equal(20, Lv.Gold);
		Assert.Null(Play.Find("Cannon"));
		// some 24 mana for a 70 Rapu
		Play.Do("tap rapu");
		Assert.Equal("palomitaOff DISABLED", Play.Sprite("GuardianButton"));
		float mana = GameHandler.mana;
		Play.Do("tap GuardianButton\ntap 5 5\nwait 0.5");
		Assert.Null(Play.Find("Rapu"));
		Assert.True(GameHandler.mana > mana);
		Lv.NoError();
	}

	[Fact]
	public void LivesAndDefeat() {
		Play.Start("Level12");
		Play.Do("wait 2\ntap startBattle\nwait 32.5");
		// the first goblin at the path's end
		Assert.Equal((9, 4), (GameHandler.lives, GameHandler.enemiesAlive));
		Assert.Equal("9", Play.Text("livesLabel"));
		Assert.False(Lv.Any("Goblin 1").activeSelf);
		Play.Do("wait 80");
		Assert.True(GameHandler.gameLost);
		Assert.False(GameHandler.gameWon);
		Assert.True(Play.Shown("defeat"));
		Assert.Equal("0", Lv.Any("livesLabel").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(0.001f, Time.timeScale);
		Lv.NoError();
	}

	[Fact]
	public void KillPaysGold() {
		// six property slots: gold x1.2, an enemy's gold x1.25
		Play.Start("Level12", ("Props", 6));
		Play.Do("wait 2\ntap Grid1\ntap arbalet\ntap TowerButton\nwait 1\ntap startBattle");
		float gold = Lv.Gold;
		Assert.Equal(80, gold, 3);
		Lv.Until(() => Lv.Gold != gold);
		Assert.Equal(6.25f, Lv.Gold - gold, 3);
		Assert.False(Lv.Any("Goblin 1").activeSelf);
		Assert.Equal(15, GameHandler.lives);
		Lv.NoError();
	}
}
