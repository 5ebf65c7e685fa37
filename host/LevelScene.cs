// A level scene (Level11 … Level44): its state and waves, towers, guardians, grid spots, path, pools, HUD and menus
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds one level scene from its entry in levels.json and the shared towers.json. It makes the
/// pools, the ground and waypoint path, the grid spots, and the tower and guardian managers, then
/// the GUI. Fill creates the GUI's empty fields under the canvas, and Scenes.Put then moves the
/// panels' items into place. Values a saved scene would hold come from the JSON through Populate;
/// the rest are placeholders named after their fields.
/// </summary>
public static class LevelScene {
	/// <summary>
	/// The order here is shared by names, prefabs and avatars, so index i means the same tower in
	/// each list.
	/// </summary>
	static readonly List<string> towers = new List<string> { "Arbalet", "Thunder", "Catapult", "Cannon" };
	static readonly List<string> guardians = new List<string> { "Pepo", "Zagi", "Tiko", "Rapu" };
	static readonly string[] languages = { "English", "Spanish", "Portuguese", "Russian", "French", "German", "Italian" };

	public static void Build(string levelName) {
		Transform ui = Kit.Common();
		JToken level = Kit.Data("levels.json")[levelName];
		JToken towerData = Kit.Data("towers.json");

		// the pools; effects go back after a second
		foreach (string pool in new[] { "Particles", "Projectiles", "Enemies" }) {
			PoolManager pm = Kit.Obj(pool).AddComponent<PoolManager>();
			pm.poolName = pool;
			// Particles go back to their pool one second after spawning. A value of 0 keeps
			// projectiles and enemies out until they are despawned.
			pm.despawnTime = pool == "Particles" ? 1f : 0f;
		}

		// the ground, the path, a river and a torch
		Prefabs.Box(Kit.Obj("Ground", null, "WorldLimit"), new Vector3(30, -0.5f, 20), new Vector3(80, 1, 60));
		Transform path = Kit.Obj("Path").transform;
		// Each waypoint is an [x, z] pair on the ground, so [10, 5] gives (10, 0, 5). The children
		// keep the file's order, and the first child is where enemies spawn.
		foreach (JToken p in level["waypoints"])
			Kit.Obj("Waypoint", path).transform.position = new Vector3((float)p[0], 0, (float)p[1]);
		Prefabs.Shape("River", null).AddComponent<UVscroll>();
		Prefabs.Shape("Torch", null).AddComponent<AnimatedTextureUV>();

		// the grid spots Grid1…, each with its base's animation
		GridManager grid = Kit.Obj("Grid").AddComponent<GridManager>();
		grid.gridFullMat = new Material { name = "gridFull" };
		grid.gridFreeMat = new Material { name = "gridFree" };
		int n = 0;
		foreach (JToken p in level["grids"]) {
			// The pre-increment names the spots Grid1, Grid2 and so on, in the file's order; each
			// starts with the free material.
			GameObject spot = Prefabs.Shape("Grid" + ++n, grid.transform);
			spot.layer = LayerMask.NameToLayer("Grid");
			spot.transform.position = new Vector3((float)p[0], 0, (float)p[1]);
			spot.renderer.material = grid.gridFreeMat;
			Prefabs.Box(spot, Vector3.zero, new Vector3(4, 0.2f, 4));
			Animation anim = Kit.Obj("Base", spot.transform).AddComponent<Animation>();
			anim.clip = new AnimationClip { name = "BaseAnimation", length = 1f };
			anim.AddClip(anim.clip, "BaseAnimation");
		}

		TowerManager tm = Kit.Obj("Tower Manager").AddComponent<TowerManager>();
		tm.towerNames = towers;
		// ConvertAll keeps the list's order, so prefab i belongs to name i.
		tm.towerPrefabs = towers.ConvertAll(Prefabs.Tower);
		tm.sellLoss = (float)towerData["sellLoss"];
		GuardianManager gm = Kit.Obj("Guardian Manager").AddComponent<GuardianManager>();
		gm.guardianNames = guardians;
		gm.guardianPrefabs = guardians.ConvertAll(Prefabs.Guardian);

		GameObject go = Kit.Obj("GUI");
		GUILogic logic = go.AddComponent<GUILogic>();
		GUIImpl gui = go.AddComponent<GUIImpl>();
		VideoAdManager video = go.AddComponent<VideoAdManager>();
		// Fields set between here and the Fill below are kept, because Fill only makes the ones
		// still null.
		GUIImpl.pan pan = gui.panels;
		GUIImpl.btn btn = gui.buttons;
		GUIImpl.lbl lbl = gui.labels;
		GUIImpl.icn icn = gui.icons;

		// the names GUILogic tests, and the sprites read by name
		pan.towerButtons = Kit.Obj("TowersPanel", ui);
		// This panel is not a GUIImpl field; it is made here by name and put under the HUD below.
		GameObject guardiansPanel = Kit.Obj("GuardiansPanel", ui);
		btn.button_sell = Kit.UI<Button>("SellButton", ui);
		btn.button_upgrade = Kit.UI<Button>("UpgradeButton", ui);
		btn.button_buyTower = Kit.UI<Button>("TowerButton", ui);
		btn.button_buyGuadian = Kit.UI<Button>("GuardianButton", ui);
		btn.button_watchAd = Kit.UI<Button>("VideoButton", ui);
		GUIImpl.spr spr = gui.sprites;
		spr.audio1 = Kit.Sprite("audi1");
		spr.audio2 = Kit.Sprite("audi2");
		spr.audio3 = Kit.Sprite("audi3");
		spr.audio4 = Kit.Sprite("audi4");
		spr.palomitaOff = Kit.Sprite("palomitaOff DISABLED");
		spr.towerUpgradeOff = Kit.Sprite("towerUpgradeOff DISABLED");
		gui.towerAvatar = towers.ConvertAll(Kit.Sprite);
		gui.guardianAvatar = guardians.ConvertAll(Kit.Sprite);
		gui.enemyAvatar = ((JObject)Kit.Data("enemies.json")).Properties().Select(e => Kit.Sprite(e.Name)).ToList();
		gui.stars = new List<Sprite> { Kit.Sprite("star1"), Kit.Sprite("star2"), Kit.Sprite("star3") };
		gui.languages = languages.Select(Kit.Sprite).ToList();
		gui.buildFx = Prefabs.Effect("BuildFx");
		gui.crossFx = Prefabs.Effect("CrossFx");
		gui.successFx = Prefabs.Effect("SuccessFx");
		// Every reference that is still empty is made under the canvas and named after its field.
		Kit.Fill(gui, ui);

		// the HUD: the level's state, Start Battle, pause, the guardian buttons, the frame rate
		GameHandler gh = Kit.Obj("GameHandler").AddComponent<GameHandler>();
		Kit.Populate(gh, level);
		// factors holds one set per number of property slots bought; GameHandler indexes it on
		// start.
		gh.factors = towerData["Props"].ToObject<List<GameHandler.PropFactors>>();
		// Makes one prefab per distinct enemy name in the waves: waves of A, A, B give two
		// prefabs, which GameHandler looks up by name.
		gh.enemyPrefabs = gh.waves.Select(w => w.enemy).Distinct().Select(Prefabs.Enemy).ToList();
		gh.path = path;
		// The Fill above made mainMenu under the name mainMenu. Renaming it HUD matches the name
		// that ignoreHit lists.
		Transform hud = pan.mainMenu.transform;
		hud.name = "HUD";
		// With the HUD as parent, the handler's labels and its Start Battle button are made under
		// it.
		Kit.Fill(gh, hud);
		Kit.UI<Text>("FPS", hud).gameObject.AddComponent<FPSCounter>();
		// Put only reparents, so every item must already exist. Here the guardian panel goes into
		// the HUD, and the four guardian buttons go into that panel.
		Scenes.Put(hud.gameObject, btn.button_pause, guardiansPanel.transform);
		Scenes.Put(guardiansPanel, btn.pepo, btn.zagi, btn.tiko, btn.rapu);
		Scenes.Put(pan.towerButtons, btn.arbalet, btn.thunder, btn.catapult, btn.cannon);
		// The tooltip takes the tower's labels, the six icon and label pairs, and the buy, watch,
		// upgrade, sell and abort buttons.
		Scenes.Put(pan.tooltip, lbl.towerName, lbl.properties, gui.images.avatar, lbl.upgPrice, lbl.sellPrice,
			icn.icon1, lbl.label1, icn.icon2, lbl.label2, icn.icon3, lbl.label3, icn.icon4, lbl.label4, icn.icon5, lbl.label5, icn.icon6, lbl.label6,
			btn.button_buyTower, btn.button_buyGuadian, btn.button_watchAd, btn.button_upgrade, btn.button_sell, btn.button_abort);
		Scenes.Put(pan.pause, btn.pause_resume, btn.button_sound, btn.button_music, btn.pause_language, btn.pause_reload, btn.pause_home);
		Scenes.Put(pan.victory, pan.stars.transform, pan.crystals.transform, pan.extra.transform, pan.total.transform, pan.videoAd.transform,
			btn.victory_reload, btn.victory_home);
		Scenes.Put(pan.stars, gui.images.stars, lbl.stars);
		Scenes.Put(pan.crystals, lbl.crystals);
		Scenes.Put(pan.extra, lbl.extra);
		Scenes.Put(pan.total, lbl.totalCrystals);
		Scenes.Put(pan.defeat, lbl.tip, btn.defeat_reload, btn.defeat_home);

		// the reward video after a victory shares the total's label
		video.zoneID = "levelVideo";
		video.adPanel = pan.videoAd;
		video.crystalsLabel = lbl.totalCrystals;
		video.showAd = Kit.UI<Button>("showAd", pan.videoAd.transform);

		// The logic gets the managers and grid built above and the camera. The panel names whose
		// taps it ignores, apart from Canvas and HUD, are the field names Fill gave the panels:
		// pan.tooltip's object is named tooltip.
		logic.towerScript = tm;
		logic.guardianScript = gm;
		logic.gridScript = grid;
		logic.raycastCam = Camera.main;
		// a tap on a panel's button is no tap on the world
		logic.ignoreHit = new List<string> { "Canvas", "HUD", "tooltip", "pause", "victory", "defeat", "stars", "crystals", "extra", "total", "videoAd" };
		// the tutorial's hints, shown in the help panel
		Kit.Fill(logic, pan.help.transform);
	}
}
