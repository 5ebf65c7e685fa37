// The game's scenes: the menus built here with the values from data/, the levels by LevelScene
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {
	// The menu and the map play one intro clip, so the music goes on between them
	static AudioClip intro = Kit.Clip("intro");

	public static void Register() {
		I2.Loc.LocalizationManager.TermsFile = Path.Combine(Kit.DataDir, "terms.csv");
		Engine.RegisterScene("MainMenu", Menu);
		Engine.RegisterScene("Levels", Levels);
		Engine.RegisterScene("Loading", () => {
			Kit.Common();
			Kit.Obj("Loading").AddComponent<Loading>();
		});
		foreach (JProperty level in Kit.Data("levels.json")) {
			string name = level.Name;
			Engine.RegisterScene(name, () => LevelScene.Build(name));
		}
	}

	static void Menu() {
		Transform ui = Kit.Common();
		GameObject go = Kit.Obj("MainMenu");
		MainMenu menu = go.AddComponent<MainMenu>();
		menu.introMusic = intro;
		Kit.Fill(menu, ui);
		Kit.Fill(go.AddComponent<CBIManager>(), ui);
		Put(menu.creditsPanel, menu.okButton);
		Put(menu.warningPanel, menu.okButton2);
	}

	// The level map and its menu: upgrades, encyclopedia, achievements, shop
	static void Levels() {
		Transform ui = Kit.Common();
		GuardianUpgrade gu = Kit.Obj("GuardianUpgrade").AddComponent<GuardianUpgrade>();
		Kit.Populate(gu, Kit.Data("upgrades.json"));
		GuardianUpgrade.pan p = gu.panels;
		GuardianUpgrade.btns b = gu.buttons;
		GuardianUpgrade.lbl l = gu.labels;
		gu.introMusic = intro;
		// the crystals button shows the crystals; the help is on until Level11 is won
		b.crystals = Kit.UI<Button>("crystalsButton", ui);
		l.crystals = b.crystals.GetComponentInChildren<Text>();
		p.guardianProps = Kit.UI<Image>("guardianProps", ui).gameObject;
		// the purchasable slots' sprites say "active", the locked ones not
		foreach (FieldInfo f in typeof(GuardianUpgrade.spts).GetFields())
			if (f.Name[0] == 'a' || f.Name[0] == 'i')
				f.SetValue(gu.sprites, Kit.Sprite(f.Name + (f.Name[0] == 'a' ? " active" : " locked")));
		gu.clouds = Kit.Obj("clouds");
		gu.clouds.SetActive(false);
		foreach (string n in new[] { "Pepo", "Zagi", "Tiko", "Rapu" })
			gu.guardianAvatars.Add(Kit.Sprite(n));
		foreach (string n in new[] { "Arbalet", "Thunder", "Catapult", "Cannon", "Props" })
			gu.towerAvatars.Add(Kit.Sprite(n));
		Kit.Fill(gu, ui);

		Put(p.mainMenu, b.back, b.achievments, b.encyclopedia, b.upgrades, b.towers, b.store);
		Put(p.levelSelect, gu.levelAvatar, l.levelName, l.modeDesc, l.warning, b.difficulty, b.gameMode, b.startLevel, b.closeLevelSelect);
		Put(p.rate, l.rateTitle, l.rateDesc, b.rateYes, b.rateNo);
		Put(p.archievements, b.closeAchiev);
		Put(p.guardians, b.pepo, b.zagi, b.tiko, b.rapu, p.guardianProps.transform, l.guardianName, l.guardianDescription, l.currentLevel,
			p.guardianNextLevel.transform, p.maxLevel.transform, b.guardianUpgrade, b.closeGuardianUpgrade);
		Put(p.guardianNextLevel, l.guardianUpgradeCost);
		// the bar rows: each holds barritasCount images
		GuardianUpgrade.curLvlProps c = gu.currentLevelProps;
		GuardianUpgrade.nxtLvlProps n2 = gu.nextLevelProps;
		foreach (GameObject row in new[] { c.health, c.damage, c.speed, c.mana, c.special })
			Bars(row, p.guardianProps, gu.guardianProps.barritasCount);
		foreach (GameObject row in new[] { n2.health, n2.damage, n2.speed, n2.mana, n2.special })
			Bars(row, p.guardianNextLevel, gu.guardianProps.barritasCount);
		GuardianUpgrade.upgLevels u = gu.upgradeLevels;
		GuardianUpgrade.towProps t = gu.towerProps;
		Put(p.towers, b.arbalet, b.thunder, b.catapult, b.cannon, b.props, t.avatar, t.title, t.description,
			p.upgradeLevels.transform, p.upgradeProps.transform, t.levelDesc, t.cost, b.towerUpgrade, b.closeTowerUpgrade);
		Put(p.upgradeLevels, u.damage, u.range, u.costs, u.time, u.sold, u.extra);
		Put(p.upgradeProps, u.gold, u.mana, u.manaSpeed, u.health, u.crystals, u.coins, u.totalMana);
		GuardianUpgrade.encicBlocks eb = gu.enciclopediaBlocks;
		GuardianUpgrade.enemProps e = gu.enemyProps;
		GuardianUpgrade.encicProps ep = gu.enciclopediaProps;
		Put(p.enciclopedia, b.encycPage1, b.encycPage2, eb.block1.transform, eb.block2.transform, ep.avatar, ep.title, ep.desc,
			e.health, e.damage, e.speed, e.gold, e.armorIcon, e.armor, e.life, b.closeEncyc);
		// the encyclopedia's enemies: 20 on the first page, the rest on the second
		int i = 0;
		foreach (JProperty enemy in Kit.Data("enemies.json")) {
			gu.encyclopediaButtons.Add(Kit.UI<Button>(enemy.Name, i++ < 20 ? eb.block1.transform : eb.block2.transform));
			gu.encyclopediaReff.Add(Prefabs.Enemy(enemy.Name));
		}
		GuardianManager gm = Kit.Obj("Guardian Manager").AddComponent<GuardianManager>();
		gm.guardianNames = new List<string> { "Pepo", "Zagi", "Tiko", "Rapu" };
		gm.guardianPrefabs = gm.guardianNames.ConvertAll(Prefabs.Guardian);
		gu.guardianScript = gm;

		// the shop: its store items, the rewarded video and the Facebook share (made under the canvas,
		// where GetComponentInChildren finds their labels, then put in the closed shop)
		IAPManager iap = Kit.Obj("IAPManager").AddComponent<IAPManager>();
		iap.panelIAP = p.shop;
		foreach (iap item in Kit.Data("shop.json").ToObject<List<iap>>()) {
			item.button = Kit.UI<Button>(item.sku, ui);
			item.crystalLabel = item.button.GetComponentInChildren<Text>();
			item.priceLabel = Kit.UI<Text>("price", item.button.transform);
			iap.iaps.Add(item);
			Put(p.shop, item.button);
		}
		iap.videoAd = Kit.UI<Button>("videoAd", ui).gameObject;
		iap.adLabel = iap.videoAd.GetComponentInChildren<Text>();
		iap.facebook = Kit.UI<Button>("facebook", ui).gameObject;
		Kit.Fill(iap, ui);
		Put(p.shop, iap.videoAd.transform, iap.facebook.transform, b.closeShop);

		// the map: a level at (10 x world, 10 x level) on the ground
		TweenMoveLevels map = Kit.Obj("Map").AddComponent<TweenMoveLevels>();
		map.upgrade = gu;
		foreach (JProperty level in Kit.Data("levels.json")) {
			LevelProps props = Kit.Obj(level.Name, map.transform).AddComponent<LevelProps>();
			props.title = (string)level.Value["title"];
			props.avatar = Kit.Sprite(level.Name);
			props.transform.position = new Vector3(10 * (level.Name[5] - '0'), 0, 10 * (level.Name[6] - '0'));
			props.gameObject.AddComponent<SphereCollider>().radius = 3f;
		}
		Kit.Obj("GPS", null, "Default", "GPS").AddComponent<GPSManager>();
	}

	public static void Put(GameObject panel, params Component[] items) {
		foreach (Component c in items)
			c.transform.parent = panel.transform;
	}

	static void Bars(GameObject row, GameObject panel, int count) {
		row.transform.parent = panel.transform;
		row.SetActive(true);
		for (int i = 0; i < count; i++)
			Kit.UI<Image>("bar", row.transform);
	}
}
