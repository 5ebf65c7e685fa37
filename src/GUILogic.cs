/*
 * Turns left mouse clicks into selections of towers, guardians, enemies and build slots, and runs
 * the tower buy, upgrade and sell economy. Each frame, Update calls RaycastAll, which checks UI
 * hits through the EventSystem first, then casts rays through raycastCam against unit layers, grid
 * slots and the world ground, in that order. It stores the result in the shared selection fields
 * and sends messages such as ShowTowerMenu or DisableMenus to other components on this GameObject.
 * CancelSelection clears these fields, and BuyTower relies on the currentGrid left by an earlier
 * grid click. On "Level11" in Levels mode, a tutorial shows and hides hint objects, and the static
 * helpStatus flags record which hints have already run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Prime31;
using System;

public class GUILogic : MonoBehaviour {
	public TowerManager towerScript;
	public GuardianManager guardianScript;
	public GridManager gridScript;
	public Camera raycastCam;

	Ray ray;
	RaycastHit gridHit;
	RaycastHit towHit;
	Transform towerContainer;
	Transform guardianContainer;

	[HideInInspector]
	public TowerBase towerBase;
	[HideInInspector]
	public Upgrade upgrade;
	[HideInInspector]
	public GameObject currentGrid;
	[HideInInspector]
	public GameObject currentTower;
	[HideInInspector]
	public GameObject currentGuardian;
	[HideInInspector]
	public TweenMove tweenMove;
	[HideInInspector]
	public GuardianAI guardianAI;
	/// <summary>
	/// Filled once in Start from the first four guardian prices. ShowMenuHelp compares mana against
	/// their minimum.
	/// </summary>
	[HideInInspector]
	public float[] guardianPrices;

	/// <summary>
	/// Button index from the last InstantiateTower or InstantiateGuardian call. BuyTower reads it
	/// to look up the base cost, so it must be set before BuyTower runs.
	/// </summary>
	int index;


	/// <summary>
	/// Flags for tutorial hints that have already been shown, so each hint fires once.
	/// </summary>
	[System.Serializable]
	public class HelpStatus {
		public bool towerBase;
		public bool towerButton;
		public bool towerBuy;
		public bool startBattle;

		public bool mana;
		public bool crystal;
		public bool wave;
		public bool life;
		public bool gold;
		public bool speed;
		public bool  guardianButton;
		public  bool road;
		public  bool enemy;
		public  bool zoom;
		public  bool  upgradeTower;
		public  bool  sellTower;
		public bool  upgradeTower2;
		public  bool  watchVideo;
		public bool freeGuardian;
	}

	/// <summary>
	/// Scene objects for each tutorial hint, toggled with SetActive. zoom and rotate are destroyed
	/// after use.
	/// </summary>
	[System.Serializable]
	public class hlp {
		public GameObject towerBase;
		public GameObject towerButton;
		public GameObject towerBuy;
		public GameObject startBattle;

		public GameObject mana;
		public GameObject crystal;
		public GameObject wave;
		public GameObject life;
		public GameObject gold;
		public GameObject speed;
		public GameObject guardianButton;
		public GameObject buyGuardian;
		public GameObject road;
		public GameObject enemy;
		public GameObject zoom;
		public GameObject rotate;
		public GameObject upgradeTower;
		public GameObject sellTower;
		public GameObject upgradeTower2;
		public GameObject watchVideo;

	}

	public hlp help = new hlp();

	/// <summary>
	/// Static, so the flags persist across scene reloads. Start resets only the four build-step
	/// flags, so the other hints stay marked as shown after a replay.
	/// </summary>
	public static HelpStatus helpStatus = new HelpStatus();


	/// <summary>
	/// Parent names of UI elements that swallow a click entirely: no deselection and no world
	/// raycast happen.
	/// </summary>
	public List<string> ignoreHit;

	public static string levelName;
	void Awake() {
		// Set in Awake so Start and Update of any script can read it. It is static and shared.
		levelName = Application.loadedLevelName;
	}

	void Start () {
		if (towerScript == null) {
			Debug.LogWarning ("GUI TowerManager not set");
		}

		if (gridScript == null) {
			Debug.LogWarning ("GUI GridManager not set");
		}

		// New towers and guardians are parented under these containers, which are found by name.
		towerContainer = GameObject.Find ("Tower Manager").transform;
		guardianContainer = GameObject.Find ("Guardian Manager").transform;

		if (levelName == "Level11" && SV.gameMode == GameMode.Levels) {
			help.towerBase.SetActive (true);
			helpStatus.startBattle = false;
			helpStatus.towerBase = false;
			helpStatus.towerButton = false;
			helpStatus.towerBuy = false;
			// ShowMenuHelp first runs after 3 s and then every 5 s, and each call advances one
			// resource-bar hint.
			InvokeRepeating ("ShowMenuHelp", 3f, 5f);
		}


		// Needs at least four entries in guardianAI. Prices are read once, so later changes aren't
		// reflected here.
		this.guardianPrices = new float[] { guardianScript.guardianAI [0].GetPrice (), guardianScript.guardianAI [1].GetPrice (), guardianScript.guardianAI [2].GetPrice (), guardianScript.guardianAI [3].GetPrice () };
	}

	void Update () {
		RaycastAll ();

		if (levelName == "Level11" && SV.gameMode == GameMode.Levels) {
			// The flag is set immediately, so the enemy hint is scheduled only once, 5 s after
			// exactly one enemy is alive.
			if (GameHandler.enemiesAlive == 1 && !helpStatus.enemy) {
				helpStatus.enemy = true;
				Invoke ("ShowEnemyHelp", 5f);
			}
		}

		if (levelName == "Level11" && SV.gameMode == GameMode.Levels) {
			// While a guardian button is chosen (index not -1), the road hint is shown. The first
			// pass sets freeGuardian if the guardian costs nothing, otherwise road.
			if((!helpStatus.road || !helpStatus.freeGuardian) && GUIImpl.selectedGuardianIndex != -1) {
				help.road.SetActive(true); 
				if(GUIImpl.isGuardianFreeToCost) {
					helpStatus.freeGuardian = true;
				} else {
					helpStatus.road = true; 
				}
			}
			// The road hint disappears when the pending guardian choice is cleared.
			if (help.road.activeSelf && GUIImpl.selectedGuardianIndex == -1) {
				help.road.SetActive(false);
			}
			// After the road hint has been seen and closed, the zoom sequence starts, once.
			if (helpStatus.road && !help.road.activeSelf && !helpStatus.zoom) {
				helpStatus.zoom = true;
				StartCoroutine (ShowZoomHelp());
			}
		}
	}

	/// <summary>
	/// Timeline: zoom hint at 5 s for 4 s, rotate hint at 11 s for 4 s, upgrade hint at 17 s. The
	/// hint objects are destroyed, so they can't reappear.
	/// </summary>
	IEnumerator ShowZoomHelp() {
		yield return new WaitForSeconds (5f);
		help.zoom.SetActive (true);
		Destroy (help.zoom, 4f);
		yield return new WaitForSeconds (6f);
		help.rotate.SetActive (true);
		Destroy (help.rotate, 4f);
		
		yield return new WaitForSeconds (6f);
		ShowUpgradeHelp ();
	}

	void ShowUpgradeHelp() {
		help.upgradeTower.SetActive (true);
	}

	void ShowEnemyHelp() {
		// The near-zero time scale freezes play while the enemy hint is up. The next click in
		// RaycastAll restores SV.timeScale.
		Time.timeScale = 0.0001f;
		help.enemy.SetActive (true);
	}
	
	/// <summary>
	/// Dereferences guardianAI, so callers check it is non-null first.
	/// </summary>
	void ReleaseGuardian () {
		guardianAI.rangeInd.renderer.enabled = false;
		guardianAI = null;
	}

	/// <summary>
	/// Acts only when a tower is selected, and then needs towerBase set as well.
	/// </summary>
	void ReleaseAll() {
		if(currentTower)
		{
			towerBase.rangeInd.renderer.enabled = false;
			towerBase = null;
			upgrade = null;
			currentTower = null;
		}
	}
	
	/// <summary>
	/// Once wave &gt; 0, each call hides the previous hint and shows the next: mana, crystal, wave,
	/// life, gold, speed. The seventh and later calls just keep speed hidden.
	/// </summary>
	void ShowMenuHelp() {
		if(GameHandler.wave > 0) {
			if(!helpStatus.mana) {
				help.mana.SetActive(true);
				helpStatus.mana = true;
			} else if(!helpStatus.crystal) {
				help.mana.SetActive(false);
				help.crystal.SetActive(true);
				helpStatus.crystal = true;
			} else if (!helpStatus.wave) {
				help.crystal.SetActive(false);
				help.wave.SetActive(true);
				helpStatus.wave = true;
			} else if (!helpStatus.life) {
				help.wave.SetActive (false);
				help.life.SetActive (true);
				helpStatus.life = true;
			} else if (!helpStatus.gold) {
				help.life.SetActive (false);
				help.gold.SetActive(true);
				helpStatus.gold = true;
			} else if(!helpStatus.speed) {
				help.gold.SetActive (false);
				help.speed.SetActive(true);
				helpStatus.speed = true;
			} else {
				help.speed.SetActive(false);
			}
		}

		// For example, with prices {40, 60, 80, 100} and mana 45, Min is 40, so the guardian
		// button hint appears once.
		if (GameHandler.mana >= Mathf.Min(guardianPrices) && !helpStatus.guardianButton) {
			help.guardianButton.SetActive (true);
			helpStatus.guardianButton = true;
		}
	}
	
	void RaycastAll() {
		// Reacts only on the frame the button goes down.
		if (Input.GetMouseButtonDown (0)) {
			if (SV.showExit) {
				return;
			}
			// Any tutorial click clears transient hints. If no tower has been built before the
			// battle starts, the build steps restart from the tower base hint.
			if (levelName == "Level11" && SV.gameMode == GameMode.Levels) {
				help.towerButton.SetActive (false);
				help.towerBuy.SetActive (false);
				help.startBattle.SetActive (false);
				help.buyGuardian.SetActive (false);
				help.sellTower.SetActive (false);
				help.upgradeTower2.SetActive (false);
				help.watchVideo.SetActive (false);

				if (!helpStatus.startBattle && GameHandler.towerBuild == 0) {
					help.towerBase.SetActive (true);
					helpStatus.towerBase = false;
					helpStatus.towerButton = false;
					helpStatus.towerBuy = false;
				}

				if(help.enemy.activeSelf) {
					Time.timeScale = SV.timeScale;
					help.enemy.SetActive(false);
				}

			}
			
			// MAKING SURE YOU DON'T MISS THE CLICK ON BUTTONS
			EventSystem eventSystem = EventSystem.current;
			// A pointer at the mouse position lets EventSystem.RaycastAll list every UI element
			// under the cursor.
			PointerEventData pointer = new PointerEventData(eventSystem);
			pointer.position = Input.mousePosition;

			List<RaycastResult> hits_UI = new List<RaycastResult>();
			eventSystem.RaycastAll (pointer, hits_UI);
			// The first hit that matches a rule ends the whole click, so the order of these checks
			// matters.
			foreach(RaycastResult hit in hits_UI) {
				// Clicks inside TowersPanel are left to the buttons. The first one in the tutorial
				// swaps the base hint for the buy hint.
				if (hit.gameObject.transform.parent.name.Equals ("TowersPanel")) {
					if(levelName == "Level11" && !helpStatus.towerBuy && SV.gameMode == GameMode.Levels)  {
						help.towerBase.SetActive(false);
						help.towerBuy.SetActive(true);
						helpStatus.towerBuy = true;
					}
					return;
				}

				// These buttons handle their own clicks. Returning here stops the click from also
				// cancelling the selection below.
				if(hit.gameObject.name.Equals ("SellButton") || hit.gameObject.name.Equals ("UpgradeButton") || hit.gameObject.name.Equals ("TowerButton") || hit.gameObject.name.Equals("GuardianButton") || hit.gameObject.name.Equals ("VideoButton")) {
					return;
				}

				// A guardian panel click drops any selected guardian and clears tower and grid
				// selection without destroying SV.selection. In the tutorial it swaps in the buy
				// hint, or offers the video hint once when mana is below 60.
				if (hit.gameObject.transform.parent.name.Equals ("GuardiansPanel")) {
					if(levelName == "Level11" && SV.gameMode == GameMode.Levels){
						if (help.guardianButton.activeSelf) {
							help.guardianButton.SetActive (false);
							help.buyGuardian.SetActive (true);
						} else if(helpStatus.zoom && helpStatus.road && !helpStatus.watchVideo && GameHandler.mana < 60f) {
							helpStatus.watchVideo = true;
							help.watchVideo.SetActive(true);
						}
					}
					if(guardianAI) {
						ReleaseGuardian();
					}
					CancelSelection(false);
					return;
				}

				if (hit.gameObject.transform.parent != null && ignoreHit.Contains(hit.gameObject.transform.parent.name)) {
					return;
				}
			}
			
			
			
			// Clears the previous selection before casting. Units are tested before grid and
			// ground, so a unit standing over a slot takes priority.
			CancelSelection (false);
			ray = raycastCam.ScreenPointToRay (Input.mousePosition);
			
			// TRIGGER FOR TOWER
			if(Physics.Raycast(ray, out towHit, 300.0f, SV.towerMask | SV.guardianMask | SV.enemyMask))
			{
				// Clicking any unit cancels a pending guardian placement.
				GUIImpl.selectedGuardianIndex = -1;

				// The tag decides the menu: Guardian, Ground or Air enemies, and anything else on
				// these layers is treated as a tower.
				if(towHit.transform.tag == "Guardian") {
					if (guardianAI) {
						ReleaseGuardian();
					}
					SetGuardianComponents(towHit.transform.gameObject);
					
					SendMessage("ShowGuardianMenu");
				}
				
				else if (towHit.transform.tag == "Ground" || towHit.transform.tag == "Air") {
					SetEnemyComponents(towHit.transform.gameObject);
					SendMessage("ShowEnemyMenu");
					
					if (guardianAI) {
						ReleaseGuardian();
					}
				}
				
				else {
					currentTower = towHit.transform.gameObject;
					
					SetTowerComponents(currentTower);
					
					SendMessage ("ShowUpgradeMenu", currentTower);
					if (guardianAI) {
						ReleaseGuardian();
					}
					// Selecting a tower while the upgrade hint is visible advances to the sell and
					// second upgrade hints.
					if(levelName == "Level11" && SV.gameMode == GameMode.Levels && help.upgradeTower.activeSelf) {
						help.upgradeTower.SetActive(false);
						help.sellTower.SetActive(true);
						help.upgradeTower2.SetActive(true);
					}
				}
			}
			
			
			// TRIGGER FOR GRID
			else if(Physics.Raycast(ray, out gridHit, 300.0f, SV.gridMask))
			{
				if(levelName == "Level11" && SV.gameMode == GameMode.Levels){
					// Until the first base hint is done, only "Grid1" accepts clicks and other
					// slots are ignored.
					if(gridHit.transform.name != "Grid1" && !helpStatus.towerBase) {
						return;
					}
					helpStatus.towerBase = true;
					help.towerBase.SetActive(false);
					if(!helpStatus.towerButton) {
						help.towerButton.SetActive(true);
					}
					helpStatus.towerButton = true;
				}
				if (guardianAI) {
					ReleaseGuardian();
				}
				GUIImpl.selectedGuardianIndex = -1;

				
				// The grid is hidden first and shown again only for a free slot. An occupied slot
				// leaves currentGrid null, so no slot is remembered for a purchase.
				gridScript.ToggleVisibility(false);
				
				if (CheckIfGridIsFree(gridHit.transform.name)) {
					SendMessage("ShowTowerMenu");
					
					currentGrid = gridHit.transform.gameObject;
					currentGrid.renderer.enabled = true;
					
					Animation ani = currentGrid.GetComponentInChildren<Animation>();
					// Speed 2 plays the base animation forward at double rate. CancelSelection
					// replays it at -1 to reverse it.
					ani["BaseAnimation"].speed = 2;
					ani.Play();
					
					gridScript.ToggleVisibility(true);
					
				} else {
					currentGrid = null;
				}
			}  
			
			
			//GROUND UNDERNEATH WORLD COLLIDER
			else if (Physics.Raycast(ray, out towHit, 300.0f, SV.worldMask))
			{
				// With a guardian selected, a ground click sends it to that point, deselects it
				// and closes menus.
				if(guardianAI) {
					guardianAI.SetPath(towHit.point);
					guardianAI.rangeInd.renderer.enabled = false;
					guardianAI = null;
					SendMessage("DisableMenus", false);
					gameObject.SendMessage("DisplaySuccessOnScreen", towHit.point, SendMessageOptions.DontRequireReceiver);

				} else {
				
					// With a guardian button chosen but not yet placed, the ground point goes to
					// InstallGuardian.
					if(GUIImpl.selectedGuardianIndex != -1) {
						gameObject.SendMessage("InstallGuardian", towHit.point, SendMessageOptions.DontRequireReceiver);
						if(help.road != null && levelName == "Level11" && help.road.activeSelf) {
							help.road.SetActive(false);
							helpStatus.road = true;
						}
					} else {
						SendMessage("DisableMenus", false);
					}
				}
				
			}
			
			// Something ELSE
			else {
				// A click on nothing shows on-screen feedback while a guardian is selected or
				// pending. Otherwise it closes menus.
				if(guardianAI || GUIImpl.selectedGuardianIndex != -1) {
					gameObject.SendMessage("DisplayTextureOnScreen", SendMessageOptions.DontRequireReceiver);
				} else {
					SendMessage ("DisableMenus", false);
				}
			}
		}
	}

	/// <summary>
	/// Passing true also destroys the unplaced SV.selection object. In every case the selection
	/// fields and SV.selection are cleared, the highlighted slot's animation is reversed and the
	/// grid is hidden.
	/// </summary>
	public void CancelSelection (bool destroySelection) {
		
		if(destroySelection == true && SV.selection)
		{
			Destroy (SV.selection);
			
		}
		
		if(currentGrid)
		{
			Animation ani = currentGrid.GetComponentInChildren<Animation>();
			ani["BaseAnimation"].speed = -1;
			ani.Play();
		}
		
		currentGrid = null;
		currentTower = null;
		
		if(tweenMove)
		{
			
			tweenMove.rangeInd.renderer.enabled = false;
			tweenMove = null;
		}
		
		if(towerBase)
		{
			
			towerBase.rangeInd.renderer.enabled = false;
			towerBase = null;
			upgrade = null;
			currentTower = null;
		}
		SV.selection = null;
		
		gridScript.ToggleVisibility(false);
	}
	
	/// <summary>
	/// A slot is free when its name isn't in GridList. An empty list means every slot is free.
	/// </summary>
	public bool CheckIfGridIsFree (string gridName) {
		if (gridScript.GridList.Count > 0) {
			if(gridScript.GridList.Contains(gridName))
			{
				return false;
			}else{
				return true;
			}
		} else {
			return true;
		}
	}
	
	public void SetTowerComponents (GameObject tower) {
		
		upgrade = tower.GetComponent <Upgrade>();
		towerBase = tower.GetComponent<TowerBase>();
		
	}
	
	/// <summary>
	/// Needs a GuardianAI component and plays its selection sound.
	/// </summary>
	public void SetGuardianComponents (GameObject guardian) {
		
		guardianAI = guardian.GetComponent <GuardianAI>();
		AudioManager.Play2D (guardianAI.sound.selected);
	}
	
	public void SetEnemyComponents (GameObject enemy) {
		
		tweenMove = enemy.GetComponent <TweenMove>();
	}
	
	/// <summary>
	/// Levels run from 0 to options.Count-1. With 3 options, curLvl 1 gives true and curLvl 2 gives
	/// false.
	/// </summary>
	public bool AvailableUpgrade () {
		
		if ( upgrade == null) {
			Debug.Log ("Can't check for available upgrades, upgrade script isn't set.");
			return false;
		}
		
		bool result = true;
		
		int level = upgrade.curLvl;
		
		if(level >= upgrade.options.Count - 1)
		{
			result = false;
		}
		
		
		return result;
	}
	
	/// <summary>
	/// For example, resources 150 against a next-level cost of 200 gives false. A maxed tower also
	/// gives false.
	/// </summary>
	public bool AffordableUpgrade () {
		
		if ( upgrade == null) {
			return false;
		}
		
		bool result = true;
		
		int level = upgrade.curLvl;
		
		
		if(AvailableUpgrade())
		{
			if(GameHandler.resources < upgrade.options[level + 1].cost[0])
			{
				result = false;
			}	
		}else{
			result = false;
		}
		
		return result;
	}
	
	/// <summary>
	/// Returns 0 when the tower is maxed. Unlike the two checks above, this needs upgrade to be
	/// non-null.
	/// </summary>
	public float GetUpgradePrice () {
		
		float result = 0.0f;
		
		int level = upgrade.curLvl;
		
		if(AvailableUpgrade())
		{
			result = upgrade.options[level + 1].cost[0];
		}
		
		return result;
	}
	
	/// <summary>
	/// Sums the first cost of each level from 0 through curLvl, each reduced by the fraction
	/// sellLoss*sell/100. If that fraction comes out to 0.2, costs 100 and 50 at curLvl 1 return
	/// 120. Reads the selected upgrade field, not a tower argument.
	/// </summary>
	public float GetSellPrice () {
		
		float result = 0.0f;
		
		int level = upgrade.curLvl;
		
		for (int i = 0; i < level + 1; i++) {
			result += upgrade.options[i].cost[0] * (1 - towerScript.sellLoss * upgrade.factors[SV.upgTowers[upgrade.name]].sell / 100);
		}
		return result;
	}
	
	/// <summary>
	/// Spawns the prefab at y = -200 and then buys it immediately. currentGrid must already hold
	/// the clicked free slot. TowerBase stays disabled until BuyTower enables it.
	/// </summary>
	public void InstantiateTower (int clickedButton) {
		index = clickedButton;
		if (SV.selection) {
			Destroy(SV.selection);
		}
		
		// tower instantiation
		SV.selection = (GameObject)Instantiate(towerScript.towerPrefabs[index], new Vector3(0.0f, -200.0f, 0.0f), Quaternion.identity);
		
		towerBase = SV.selection.GetComponentInChildren<TowerBase>();
		towerBase.gameObject.name = towerScript.towerNames[index];
		
		SV.selection.transform.parent = towerContainer;
		
		upgrade = SV.selection.GetComponentInChildren<Upgrade>();
		upgrade.SetUpgFactors(towerScript.towerNames[index]);
		
		towerBase.enabled = false;
		
		BuyTower ();
	}
	
	/// <summary>
	/// Charges mana unless the guardian is free, and counts it. guardianAI is cleared at the end so
	/// the new guardian isn't treated as selected.
	/// </summary>
	public void InstantiateGuardian (int clickedButton) {
		index = clickedButton;
		// guardian instantiation
		SV.selection = (GameObject)Instantiate(guardianScript.guardianPrefabs[index], new Vector3(0.0f, -200.0f, 0.0f), Quaternion.identity);
		
		SV.selection.gameObject.name = guardianScript.guardianNames[index];
		
		
		this.guardianAI = SV.selection.GetComponent<GuardianAI>();


		guardianAI.SetUpgLevel();
		if(!GUIImpl.isGuardianFreeToCost) {
			GameHandler.mana -= guardianAI.upgLevel.price;
		}

		GameHandler.guardianCreate ++;
		// The check uses equality, so the achievement is attempted only when the count is exactly
		// 300.
		if(GameHandler.guardianCreate == 300 && PlayGameServices.isSignedIn()) {
			PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_GUARDIANS_300", true);
		}
		SV.selection.transform.parent = guardianContainer;
		guardianAI.rangeInd.renderer.enabled = false;
		guardianAI = null;

	}
	
	/// <summary>
	/// Deducts the level-0 cost of the tower at index. It marks the slot as occupied by name, so
	/// CheckIfGridIsFree rejects it, and swaps in the full material.
	/// </summary>
	public void BuyTower () {
		GameHandler.resources -= towerScript.towerUpgrade[index].options[0].cost[0];

		GameHandler.towerBuild ++;
		if (GameHandler.towerBuild == 30 && PlayGameServices.isSignedIn()) {
			PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_TOWERS_30", true);
		}
		if (GameHandler.towerBuild == 100 && PlayGameServices.isSignedIn()) {
			PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_TOWERS_100", true);
		}
		if (GameHandler.towerBuild == 200 && PlayGameServices.isSignedIn()) {
			PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_TOWERS_200", true);
		}

		if (levelName == "Level11" && SV.gameMode == GameMode.Levels && !helpStatus.startBattle) {
			help.startBattle.SetActive(true);
			help.towerBase.SetActive(false);
			helpStatus.startBattle = true;
		}
		
		gridScript.GridList.Add (currentGrid.name);
		currentGrid.transform.renderer.material = gridScript.gridFullMat;
		
		// The turret is aligned with the slot's rotation before rotation is enabled further down.
		if(towerBase.turret)
		{
			towerBase.turret.rotation = currentGrid.transform.rotation;
		}
		
		towerBase.enabled = true;
		
		towerBase.rangeInd.renderer.enabled = false;
		
		
		// rotation
		if(towerBase.turret)
		{
			towerBase.turret.gameObject.GetComponent<TowerRotation>().enabled = true;
		}
		
	}



	/// <summary>
	/// The cost is read after LVLchange, so it is the cost at whatever curLvl then holds.
	/// </summary>
	public void UpgradeTower () {
		if(upgrade == null) {
			return;
		}
		
		upgrade.LVLchange();
		GameHandler.resources -= upgrade.options[upgrade.curLvl].cost[0];
	}
	
	/// <summary>
	/// The price comes from the selected upgrade, not from the tower argument.
	/// </summary>
	public void SellTower (GameObject tower) {
		float resourcesForGain = GetSellPrice();

		// Resources and the sold count change before the ray is cast, so they change even when no
		// slot is found.
		GameHandler.resources += resourcesForGain;

		GameHandler.towerSold ++;
		if (GameHandler.towerSold == 5 && PlayGameServices.isSignedIn()) {
			PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_SOLD_5", true);
		}
		if (GameHandler.towerSold == 30 && PlayGameServices.isSignedIn()) {
			PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_SOLD_30", true);
		}

		// Casts 20 units down this object's negative up axis, from 0.5 above the tower. On a grid
		// hit, the tower is destroyed and the slot name is removed from GridList so it can be
		// built on again.
		Ray ray = new Ray(tower.transform.position + new Vector3(0.0f, 0.5f, 0.0f), -transform.up);
		RaycastHit theHit;
		
		
		if(Physics.Raycast(ray, out theHit, 20.0f, SV.gridMask))
		{	
			
			Destroy (tower);
			
			Transform grid = theHit.transform;
			gridScript.GridList.Remove (grid.name);
			
			grid.renderer.material = gridScript.gridFreeMat;
			
		}
	}
}
