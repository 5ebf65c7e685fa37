/*
 * Runs the in-level interface for choosing, buying, placing, upgrading and selling towers and
 * guardians, plus the pause, victory and defeat screens. Start resets shared statics, fades the
 * scene in and wires every button to a handler. A tower or guardian choice flows from CreateTower
 * or CreateGuardian into a tooltip builder, which starts a per-frame coroutine that keeps the buy
 * or upgrade button in step with resources or mana. Update polls GameHandler's win and loss flags,
 * refreshes the guardian buttons and is gated by SV.showExit. Time.timeScale doubles as the pause
 * state, and the Level11 tutorial in Levels mode gets a help panel and extra rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GUIImpl : MonoBehaviour
{
	/// <summary>
	/// Companion GUILogic on the same object, fetched in Start before its first wait. Every
	/// placement, selection, price and upgrade query goes through it, and Update and DisableMenus
	/// read it from the first frame.
	/// </summary>
	GUILogic gui;

	public GameObject clouds;

	public GameObject buildFx;
	public GameObject crossFx;
	public GameObject successFx;

	/// <summary>
	/// Tower type picked from the tower buttons. It is set to -1 when a guardian is picked, so a
	/// running tower buy-button loop sees a change and exits.
	/// </summary>
	int selectedTowerIndex;

	/// <summary>
	/// Crystal reward of the last victory. ShowVictory computes it and ExitMenu reads it again for
	/// the total label. It is static, so Start zeroes it for each level.
	/// </summary>
	public static float totalCrystals;

	/// <summary>
	/// Avatars are looked up in several ways. enemyAvatar is searched by sprite name against the
	/// enemy's name. guardianAvatar is indexed by guardian index. towerAvatar is indexed when
	/// buying and searched by name when upgrading, so both its order and its names must line up
	/// with the towers.
	/// </summary>
	public List<Sprite> enemyAvatar;
	public List<Sprite> guardianAvatar;
	public List<Sprite> towerAvatar;
	/// <summary>
	/// Indexed by star count minus one in ShowVictory, so a win with zero stars falls outside the
	/// list.
	/// </summary>
	public List<Sprite> stars;
	/// <summary>
	/// Cycled by SetLanguage. Each sprite's name is the language name that gets stored and assigned
	/// to LocalizationManager.CurrentLanguage.
	/// </summary>
	public List<Sprite> languages;

	/// <summary>
	/// Written by BuyGuardian: true when the call came from a finished ad, false for a normal
	/// purchase. The value is stored before the disabled-button check.
	/// </summary>
	public static bool isGuardianFreeToCost;
	/// <summary>
	/// When true, the victory count-up in ShowVictory stops where it is; Start resets it.
	/// </summary>
	public static bool videoAdFlag;

	/// <summary>
	/// Inspector groupings of scene references; these nested classes only hold fields.
	/// </summary>
	[Serializable]
	public class pan
	{
		public GameObject victory;
		public GameObject videoAd;
		public GameObject defeat;

		public GameObject crystals;
		public GameObject stars;
		public GameObject extra;
		public GameObject total;

		public GameObject help;
		public GameObject loading;
		public GameObject pause;
		public GameObject mainMenu;
		public GameObject tooltip;
		public GameObject towerButtons;
	}

	[Serializable]
	public class btn
	{
		public Button pepo;
		public Button zagi;
		public Button tiko;
		public Button rapu;
		public Button arbalet;
		public Button thunder;
		public Button cannon;
		public Button catapult;
		public Button button_sell;
		public Button button_upgrade;
		public Button button_abort;
		public Button button_buyTower;
		public Button button_buyGuadian;
		public Button button_watchAd;
		public Button button_pause;
		public Button button_sound;
		public Button button_music;
		public Button pause_resume;
		public Button pause_reload;
		public Button pause_home;
		public Button pause_language;
		public Button victory_reload;
		public Button victory_home;
		public Button defeat_reload;
		public Button defeat_home;
	}

	[Serializable]
	public class img
	{
		public Image avatar;
		public Image stars;
	}

	[Serializable]
	public class lbl
	{
		public Text towerName;
		public Text properties;
		public Text upgPrice;
		public Text sellPrice;
		public Text label1;
		public Text label2;
		public Text label3;
		public Text label4;
		public Text label5;
		public Text label6;
		public Text stars;
		public Text crystals;
		public Text extra;
		public Text totalCrystals;
		public Text tip;
	}

	[Serializable]
	public class snd
	{
		public AudioClip build;
		public AudioClip sell;
		public AudioClip upgrade;
		public AudioClip createGuardian;
		public AudioClip readyGuardian;
		public AudioClip grid;
		public AudioClip won;
		public AudioClip lost;
		public AudioClip tap;

	}

	/// <summary>
	/// Six icon slots, each paired with labels.label1 to label6 as one stat row in the tooltip.
	/// </summary>
	[Serializable]
	public class icn
	{
		public Image icon1;
		public Image icon2;
		public Image icon3;
		public Image icon4;
		public Image icon5;
		public Image icon6;
	}

	/// <summary>
	/// Sprite names matter here. VolumeChange switches on the audio sprites' names, and the buy and
	/// upgrade handlers look for DISABLED in the current sprite name.
	/// </summary>
	[Serializable]
	public class spr
	{
		public Sprite damage;
		public Sprite speed;
		public Sprite health;
		public Sprite mana;
		public Sprite massiveShotOn;
		public Sprite massiveShotOff;
		public Sprite extra;
		public Sprite gold;
		public Sprite shieldOn;
		public Sprite shieldOff;
		public Sprite skull;
		public Sprite radius;
		public Sprite upgradeOn;
		public Sprite upgradeOff;
		public Sprite towerUpgradeOn;
		public Sprite towerUpgradeOff;
		public Sprite palomitaOn;
		public Sprite palomitaOff;
		public Sprite audio1;
		public Sprite audio2;
		public Sprite audio3;
		public Sprite audio4;
		public Sprite musicOn;
		public Sprite musicOff;

	}

	public pan panels = new pan();
	public btn buttons = new btn();
	public lbl labels = new lbl();
	public snd sound = new snd();
	public img images = new img();
	public icn icons = new icn();
	public spr sprites = new spr();

	/// <summary>
	/// Per-guardian latches so the ready sound and punch play once when mana first covers the
	/// price. ShowButtonsProgress rearms a latch when its ratio drops below 0.9.
	/// </summary>
	bool pepoSoundPlayed;
	bool zagiSoundPlayed;
	bool tikoSoundPlayed;
	bool rapuSoundPlayed;

	/// <summary>
	/// Becomes true on the first guardian placement attempt. Until then, the Level11 tutorial hides
	/// the ad button.
	/// </summary>
	bool guardianInstalled;

	/// <summary>
	/// _selectedGuardianIndex is the guardian shown in the tooltip. The static
	/// selectedGuardianIndex is the one armed for placement after BuyGuardian, and it drives the
	/// button blink. For both, -1 means none.
	/// </summary>
	int _selectedGuardianIndex = -1;
	public static int selectedGuardianIndex = -1;

	/// <summary>
	/// Runs as a coroutine. It resets statics, which outlive scene loads, hides every menu, fades
	/// in, then shows the main menu and wires the buttons. Listeners are added only after the two
	/// half-second waits, so taps in the first second reach no handler.
	/// </summary>
	IEnumerator Start()
	{
		Advertisement.Initialize ("YOUR_ADS_GAME_ID");
		selectedGuardianIndex = -1;
		isGuardianFreeToCost = false;
		totalCrystals = 0;
		videoAdFlag = false;

		SV.showExit = false;

		gui = GetComponent<GUILogic>();
		// The help panel is kept only for Level11 in Levels mode. Elsewhere it is destroyed and
		// nulled, which is why every later use of it repeats the same level and mode test.
		if (GUILogic.levelName != "Level11" || SV.gameMode != GameMode.Levels)
		{
			Destroy(panels.help);
			panels.help = null;
		}
		DisableMenus(true);

		// Fades the camera in from black over one second. The clouds are destroyed three seconds
		// after they are shown.
		iTween.CameraFadeAdd();
		iTween.CameraFadeFrom(1, 1);
		yield return new WaitForSeconds(0.5f);

		clouds.SetActive(true);
		Destroy(clouds, 3);
		yield return new WaitForSeconds(0.5f);

		panels.mainMenu.SetActive(true);

		if (GUILogic.levelName == "Level11" && SV.gameMode == GameMode.Levels)
		{
			panels.help.SetActive(true);
		}

		// Tower indices follow the towerUpgrade order. The cannon button passes 3 and the catapult
		// button 2, matching the switch in ShowTooltipMenuTowers and the fill lines in
		// ShowButtonsProgress.
		buttons.arbalet.onClick.AddListener(delegate
        {
			CreateTower(0);
		});

		buttons.thunder.onClick.AddListener(delegate
        {
			CreateTower(1);
		});

		buttons.cannon.onClick.AddListener(delegate
        {
			CreateTower(3);
		});

		buttons.catapult.onClick.AddListener(delegate
        {
			CreateTower(2);
		});

		// Guardian buttons pass 0 to 3, the same indices used for guardianPrices,
		// guardianScript.guardianAI and guardianAvatar.
		buttons.pepo.onClick.AddListener(delegate
    	{
			CreateGuardian(0);
		});

		buttons.zagi.onClick.AddListener(delegate
        {
			CreateGuardian(1);
		});

		buttons.tiko.onClick.AddListener(delegate
        {
			CreateGuardian(2);
		});

		buttons.rapu.onClick.AddListener(delegate
        {
			CreateGuardian(3);
		});

		buttons.button_sell.onClick.AddListener(delegate
        {
			SellTower();
		});

		buttons.button_buyTower.onClick.AddListener(delegate
        {
			BuyTower();
		});

		buttons.button_upgrade.onClick.AddListener(delegate
        {
			Upgrade();
		});

		buttons.button_buyGuadian.onClick.AddListener(delegate
        {
			BuyGuardian(false);
		});

		buttons.button_watchAd.onClick.AddListener(delegate
        {
			WatchAd();
		});

		buttons.button_pause.onClick.AddListener(delegate
        {
			Pause();
		});

		buttons.pause_resume.onClick.AddListener(delegate
        {
			ResumeGame();
		});

		buttons.button_sound.onClick.AddListener(delegate
        {
			VolumeChange();
		});

		buttons.button_music.onClick.AddListener(delegate
        {
			ManageBGM();
		});

		buttons.pause_reload.onClick.AddListener(delegate
        {
			LoadLevel(true);
		});

		buttons.pause_home.onClick.AddListener(delegate
        {
			LoadLevel(false);
		});

		buttons.pause_language.onClick.AddListener(delegate
        {
			SetLanguage();
		});

		buttons.victory_reload.onClick.AddListener(delegate
        {
			LoadLevel(true);
		});
		
		buttons.victory_home.onClick.AddListener(delegate
        {
			LoadLevel(false);
		});

		buttons.defeat_reload.onClick.AddListener(delegate
        {
			LoadLevel(true);
		});
		
		buttons.defeat_home.onClick.AddListener(delegate
        {
			LoadLevel(false);
		});

		// Abort hides the tooltip and the tower grid but keeps the main menu, because false skips
		// the main-menu and help branch.
		buttons.button_abort.onClick.AddListener(delegate
        {
			DisableMenus(false);
		});

		InvokeRepeating("ShowUpgradeButtonTowers", 0f, 1f);
	}

	private void WatchAd()
	{
		ShowOptions so = new ShowOptions ();
		// An ad watched to the end arms the selected guardian at no mana cost.
		so.resultCallback = (ShowResult result) =>
		{
			if (result == ShowResult.Finished)
				BuyGuardian(true);
		};
		// Any result other than Finished, such as a skip or a failure, leaves mana and the
		// selection unchanged.
		Advertisement.Show(null, so);
	}

	/// <summary>
	/// Hides all five tooltip action buttons, so each menu builder switches on only the ones it
	/// needs.
	/// </summary>
	private void DisableTooltipButtons()
	{
		buttons.button_buyTower.gameObject.SetActive(false);
		buttons.button_sell.gameObject.SetActive(false);
		buttons.button_upgrade.gameObject.SetActive(false);
		buttons.button_buyGuadian.gameObject.SetActive(false);
		buttons.button_watchAd.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides every overlay panel and cancels the current selection. With flag true, the main menu
	/// and, in the Level11 tutorial, the help panel are hidden too; with false they stay up. It
	/// then turns off the range indicators of the selected tower base, enemy and guardian, and
	/// clears the guardian reference so a later guardian menu needs a fresh selection.
	/// </summary>
	public void DisableMenus(bool flag)
	{
		SV.showUpgrade = false;
		panels.tooltip.SetActive(false);
		panels.towerButtons.SetActive(false);
		panels.pause.SetActive(false);
		panels.loading.SetActive(false);
		panels.victory.SetActive(false);
		panels.defeat.SetActive(false);
		if (flag)
		{
			panels.mainMenu.SetActive(false);
			if (GUILogic.levelName == "Level11" && SV.gameMode == GameMode.Levels)
			{
				panels.help.SetActive(false);
			}
		}
		else
			panels.towerButtons.SetActive(false);

		gui.CancelSelection(true);

		if (gui.towerBase)
		{
			gui.towerBase.rangeInd.renderer.enabled = false;
		}
		if (gui.tweenMove)
		{
			gui.tweenMove.rangeInd.renderer.enabled = false;
		}
		if (gui.guardianAI)
		{
			gui.guardianAI.rangeInd.renderer.enabled = false;
			gui.guardianAI = null;
		}
	}

	/// <summary>
	/// Saves progress, banks the crystal reward, reveals the breakdown rows half a second apart,
	/// then counts up the total. showExit is set on the first line, which runs inside
	/// StartCoroutine, so Update stops starting this sequence from the next frame.
	/// </summary>
	IEnumerator ShowVictory()
	{
		SV.showExit = true;
		DisableMenus(true);

		AudioManager.Play2D(sound.won);
		yield return new WaitForSeconds(1f);
		// Survival records 1 star for the result and stores 4 under the level name. In Levels mode
		// the stored value only rises, so replaying with fewer stars keeps the best result.
		if (SV.gameMode == GameMode.Survival)
		{
			GameHandler.stars = 1;
			PlayerPrefs.SetInt(GUILogic.levelName, 4);
		}
		else
		{
			if (PlayerPrefs.GetInt(GUILogic.levelName) < GameHandler.stars)
			{
				PlayerPrefs.SetInt(GUILogic.levelName, GameHandler.stars);
			}
		}

		// Equals stars × crystals × upgFactor.crystals. Example: 3 stars, 50 crystals and a factor
		// of 1.2 give 150 + 150 × 0.2 = 180.
		totalCrystals = GameHandler.stars * GameHandler.crystals + GameHandler.crystals*GameHandler.stars*(GameHandler.upgFactor.crystals-1);
		int currentCrystals = PlayerPrefs.GetInt("Crystals");
		// Floored before saving, so a reward of 180.7 adds 180 to the stored Crystals.
		currentCrystals += Mathf.FloorToInt(totalCrystals);
		PlayerPrefs.SetInt("Crystals", currentCrystals);

		panels.victory.SetActive(true);
		panels.crystals.SetActive(false);
		panels.stars.SetActive(false);
		panels.extra.SetActive(false);
		panels.total.SetActive(false);

		// GameHandler.stars must be at least 1 here, because the sprite list is indexed from zero.
		images.stars.sprite = stars[GameHandler.stars - 1];

		panels.videoAd.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		labels.crystals.text = "" + GameHandler.crystals;
		panels.crystals.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		labels.stars.text = "" + GameHandler.stars;
		panels.stars.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		// Shows the factor as a bonus percent: 1.2 × 100 − 100 gives 20%.
		labels.extra.text = "" + ((GameHandler.upgFactor.crystals)*100-100) + "%";
		panels.extra.SetActive(true);
		yield return new WaitForSeconds(0.5f);

		// Counts up by 10 each frame. The last step can overshoot (a total of 185 shows 190), so
		// the final line replaces it with the rounded total. If videoAdFlag turns true, the loop
		// exits and the label keeps its partial value.
		int t = 0;
		panels.total.SetActive(true);
		while (t < totalCrystals)
		{
			if (videoAdFlag)
				yield break;

			t += 10;
			labels.totalCrystals.text = "" + t;
			yield return null;
		}
		labels.totalCrystals.text = "" + Mathf.Round(totalCrystals);
	}

	/// <summary>
	/// Random.Range with ints excludes its upper bound, so the tip key ends in 0 to 6. After one
	/// second, the game is slowed to a timeScale of 0.001 and the defeat panel appears.
	/// </summary>
	IEnumerator ShowDefeat()
	{
		SV.showExit = true;
		DisableMenus(true);

		AudioManager.Play2D(sound.lost);
		labels.tip.text = Localize("tip" + UnityEngine.Random.Range(0, 7));
		yield return new WaitForSeconds(1f);
		Time.timeScale = 0.001f;
		panels.defeat.SetActive(true);
	}

	/// <summary>
	/// The V and D keys start the victory and defeat sequences directly. ESC is checked before the
	/// showExit gate, so pause and resume still work while an exit panel is up. Everything below
	/// the gate stops while showExit is set.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.V))
			StartCoroutine(ShowVictory());
		if (Input.GetKeyDown(KeyCode.D))
			StartCoroutine(ShowDefeat());

		CheckESC();

		if (SV.showExit)
		{
			return;
		}
		// GameHandler's won and lost flags are polled each frame. The sequence they start sets
		// showExit at once, so each sequence starts only once.
		if (GameHandler.gameWon)
		{
			StartCoroutine(ShowVictory());
		}
		else if (GameHandler.gameLost)
		{
			StartCoroutine(ShowDefeat());
		}

		ShowButtonsProgress();
		BlinkGuardianButtons();
	}
	
	/// <summary>
	/// Fills each guardian button by mana over price, capped at 1. Example: price 50 and mana 45
	/// give 0.9, which keeps the latch; mana 44 gives 0.88 and rearms it. The gap between 0.9 and 1
	/// stops the cue from repeating while mana hovers near the price.
	/// </summary>
	void ShowButtonsProgress()
	{
		float costPepo = GameHandler.mana / gui.guardianPrices[0];
		costPepo = Mathf.Min(costPepo, 1);

		float costZagi = GameHandler.mana / gui.guardianPrices[1];
		costZagi = Mathf.Min(costZagi, 1);

		float costTiko = GameHandler.mana / gui.guardianPrices[2];
		costTiko = Mathf.Min(costTiko, 1);

		float costRapu = GameHandler.mana / gui.guardianPrices[3];
		costRapu = Mathf.Min(costRapu, 1);

		if (costPepo < 0.9f) pepoSoundPlayed = false;
		if (costZagi < 0.9f) zagiSoundPlayed = false;
		if (costTiko < 0.9f) tikoSoundPlayed = false;
		if (costRapu < 0.9f) rapuSoundPlayed = false;

		// This is an else-if chain, so at most one guardian plays the ready cue per frame. Another
		// guardian that became ready at the same time gets its cue on a later frame.
		if (pepoSoundPlayed == false && costPepo == 1) {
			AudioManager.Play2D(sound.readyGuardian);
			iTween.PunchScale(buttons.pepo.gameObject, new Vector3(0.25f, 0.25f, 1), 1);
			pepoSoundPlayed = true;
		}
		else if(zagiSoundPlayed==false && costZagi == 1) {
			AudioManager.Play2D(sound.readyGuardian);
			iTween.PunchScale(buttons.zagi.gameObject, new Vector3(0.25f, 0.25f, 1), 1);
			zagiSoundPlayed = true;
		}
		else if(tikoSoundPlayed==false && costTiko == 1) {
			AudioManager.Play2D(sound.readyGuardian);
			iTween.PunchScale(buttons.tiko.gameObject, new Vector3(0.25f, 0.25f, 1), 1);
			tikoSoundPlayed = true;
		}
		else if (rapuSoundPlayed == false && costRapu == 1) {
			AudioManager.Play2D(sound.readyGuardian);
			iTween.PunchScale(buttons.rapu.gameObject, new Vector3(0.25f, 0.25f, 1), 1);
			rapuSoundPlayed = true;
		}
		
		buttons.pepo.GetComponent<Image>().fillAmount = costPepo;
		buttons.zagi.GetComponent<Image>().fillAmount = costZagi;
		buttons.tiko.GetComponent<Image>().fillAmount = costTiko;
		buttons.rapu.GetComponent<Image>().fillAmount = costRapu;

		// Tower fills are resources over the base-level cost of each type and run only while the
		// tower grid is visible. Unlike the guardian ratios, they are not capped here.
		if (panels.towerButtons.activeSelf) 
		{
			buttons.arbalet.GetComponent<Image>().fillAmount = GameHandler.resources / gui.towerScript.towerUpgrade[0].options[0].cost[0];
			buttons.thunder.GetComponent<Image>().fillAmount = GameHandler.resources / gui.towerScript.towerUpgrade[1].options[0].cost[0];
			buttons.catapult.GetComponent<Image>().fillAmount = GameHandler.resources / gui.towerScript.towerUpgrade[2].options[0].cost[0];
			buttons.cannon.GetComponent<Image>().fillAmount = GameHandler.resources / gui.towerScript.towerUpgrade[3].options[0].cost[0];
		}
	}

	/// <summary>
	/// With nothing armed, all four button parents return to full scale. Otherwise the armed
	/// button's parent shrinks from 1 toward 0.9 and then snaps back, which gives a repeating
	/// pulse.
	/// </summary>
	void BlinkGuardianButtons()
	{
		if (selectedGuardianIndex == -1)
		{
			buttons.pepo.transform.parent.localScale = Vector3.one;
			buttons.zagi.transform.parent.localScale = Vector3.one;
			buttons.tiko.transform.parent.localScale = Vector3.one;
			buttons.rapu.transform.parent.localScale = Vector3.one;
			return;
		}

		// Dividing by timeScale cancels the scaling inside deltaTime, so the pulse keeps its
		// real-time pace at any game speed. Shrinking 0.1 of scale at 0.3 per second takes about a
		// third of a second per pulse.
		float speed = 0.3f/Time.timeScale;

		if (selectedGuardianIndex == 0)
		{
			if (buttons.pepo.transform.parent.localScale.x <= 0.9f)
			{
				buttons.pepo.transform.parent.localScale = Vector3.one;
			}
			else
			{
				buttons.pepo.transform.parent.localScale -= new Vector3(Time.deltaTime * speed, Time.deltaTime * speed, 0);
			}

		}
		else if (selectedGuardianIndex == 1)
		{
			if (buttons.zagi.transform.parent.localScale.x <= 0.9f)
			{
				buttons.zagi.transform.parent.localScale = Vector3.one;
			}
			else
			{
				buttons.zagi.transform.parent.localScale -= new Vector3(Time.deltaTime * speed, Time.deltaTime * speed, 0);
			}

		}
		else if (selectedGuardianIndex == 2)
		{
			if (buttons.tiko.transform.parent.localScale.x <= 0.9f)
			{
				buttons.tiko.transform.parent.localScale = Vector3.one;
			}
			else
			{
				buttons.tiko.transform.parent.localScale -= new Vector3(Time.deltaTime * speed, Time.deltaTime * speed, 0);
			}

		}
		else if (selectedGuardianIndex == 3)
		{
			if (buttons.rapu.transform.parent.localScale.x <= 0.9f)
			{
				buttons.rapu.transform.parent.localScale = Vector3.one;
			}
			else
			{
				buttons.rapu.transform.parent.localScale -= new Vector3(Time.deltaTime * speed, Time.deltaTime * speed, 0);
			}

		}
	}

	/// <summary>
	/// Any timeScale below 1 counts as paused, so ESC resumes; at 1 or above, ESC pauses.
	/// </summary>
	void CheckESC()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (Time.timeScale < 1)
				ResumeGame();
			else
				Pause();
		}
	}

	/// <summary>
	/// Ignored while showExit is set, so the victory screen, the defeat screen or an existing pause
	/// cannot be paused again. It syncs the sound, music and language button sprites with the
	/// current settings, then sets showExit and a near-zero timeScale, which CheckESC reads as
	/// paused.
	/// </summary>
	void Pause()
	{
		if (SV.showExit == false)
		{
			GetLanguage();
			DisableMenus(true);
			panels.pause.SetActive(true);
			Image image = buttons.button_sound.GetComponent<Image>();
			// The thresholds pick the sprite for the current volume. VolumeChange's steps of 1,
			// 0.66, 0.33 and 0 land on audio1 to audio4 in turn.
			if(AudioListener.volume>=1f)
				image.sprite = sprites.audio1;
			else if(AudioListener.volume>=0.6f)
				image.sprite = sprites.audio2;
			else if(AudioListener.volume>=0.3f)
				image.sprite = sprites.audio3;
			else 
				image.sprite = sprites.audio4;
			Image image2 = buttons.button_music.GetComponent<Image>();
			// Music at 1 shows musicOff, the same pairing ManageBGM uses after it turns music on.
			if(SV.music==1)
				image2.sprite = sprites.musicOff;
			else
				image2.sprite = sprites.musicOn;
			buttons.pause_language.GetComponent<Image>().sprite = GetLanguage();
			SV.showExit = true;
			Time.timeScale = 0.0001f;
		}
	}

	/// <summary>
	/// Moves to the sprite after the one whose name equals the current language, wrapping from the
	/// last to the first. With three sprites, the language at index 2 goes to index 0. If no name
	/// matches, the language stays the same but is still saved and reapplied.
	/// </summary>
	private void SetLanguage()
	{
		for (int i = 0; i < languages.Count; i++)
		{
			if (SV.language == languages[i].name)
			{
				if(i<languages.Count-1)
				{
					buttons.pause_language.GetComponent<Image>().sprite = languages[i+1];
					SV.language = languages[i+1].name;
					PlayerPrefs.SetString("Language", SV.language);
				}
				else
				{
					buttons.pause_language.GetComponent<Image>().sprite = languages[0];
					SV.language = languages[0].name;
					PlayerPrefs.SetString("Language", SV.language);
				}
				break;
			}
		}
		PlayerPrefs.SetString("Language", SV.language);
		LocalizationManager.CurrentLanguage = SV.language;
	}

	/// <summary>
	/// Returns the sprite for the current language, or the first sprite when none matches. An empty
	/// list fails on that fallback.
	/// </summary>
	private Sprite GetLanguage()
	{
		foreach (Sprite language in languages)
		{
			if (SV.language == language.name)
			{
				return language;
			}
		}
		return languages[0];
	}

	/// <summary>
	/// A button whose current sprite name contains DISABLED counts as unavailable, and the tap is
	/// ignored. The install coroutine runs on its own while both panels close at once.
	/// </summary>
	private void BuyTower()
	{
		if (buttons.button_buyTower.GetComponent<Image>().sprite.name.Contains("DISABLED"))
			return;

		StartCoroutine(InstallTower());

		panels.tooltip.SetActive(false);
		panels.towerButtons.SetActive(false);
	}

	/// <summary>
	/// flag true comes from a finished ad and skips the DISABLED check. Copying the tooltip choice
	/// into the static index arms placement; no mana is spent in this method.
	/// </summary>
	private void BuyGuardian(bool flag)
	{
		isGuardianFreeToCost = flag;

		if (flag == false && buttons.button_buyGuadian.GetComponent<Image>().sprite.name.Contains("DISABLED"))
			return;

		selectedGuardianIndex = _selectedGuardianIndex;

		panels.tooltip.SetActive(false);
		panels.towerButtons.SetActive(false);
	}
	
	/// <summary>
	/// Instantiates the chosen tower and then animates it. The grid sinks 2 units, the tower starts
	/// at the sunken spot and rises 2 units, then both snap to the grid's starting position.
	/// </summary>
	IEnumerator InstallTower()
	{
		gui.InstantiateTower(selectedTowerIndex);

		AudioManager.Play2D(sound.build);

		// The selection and grid are kept in locals before CancelSelection runs, so the animation
		// keeps its own references whatever that call changes.
		GameObject selection = SV.selection;

		GameObject currentGrid = gui.currentGrid;

		if (currentGrid == null)
			yield break;

		Vector3 currentGridPos = currentGrid.transform.position;

		gui.CancelSelection(false);

		// delay counts down from 2 by deltaTime × 3, so each phase lasts about 0.67 s of game time
		// and moves 2 units.
		float delay = 2f;
		
		while (delay > 0f)
		{
			currentGrid.transform.position -= new Vector3 (0, Time.deltaTime*3f, 0);
			delay -= Time.deltaTime*3f;
			yield return null;
		}

		selection.transform.position = currentGrid.transform.position;

		delay = 2f;
		
		while (delay > 0f)
		{
			selection.transform.position += new Vector3 (0, Time.deltaTime*3f, 0);
			delay -= Time.deltaTime*3f;
			yield return null;
		}

		// Snapping to the saved position removes the drift left by uneven frame steps.
		selection.transform.position = currentGridPos;
		
		currentGrid.transform.position = currentGridPos;

		if (buildFx)
		{
			PoolManager.Pools["Particles"].Spawn(buildFx, selection.transform.position, Quaternion.identity);
		}
		iTween.PunchScale(selection.transform.gameObject, new Vector3(.2f, .5f, .2f), 1);

		selection = null;

		currentGrid = null;

		yield return null;
	}

	/// <summary>
	/// Places the armed guardian 0.2 units above the hit point. The armed index is cleared on both
	/// the failure and the success path, so one purchase yields at most one placement.
	/// </summary>
	private void InstallGuardian(Vector3 hitPos)
	{
		if (selectedGuardianIndex == -1)
			return;

		// Set before instantiation, so even a failed attempt ends the Level11 hiding of the ad
		// button.
		guardianInstalled = true;

		gui.InstantiateGuardian(selectedGuardianIndex);

		if (SV.selection == null)
		{
			selectedGuardianIndex = -1;
			return;
		}

		selectedGuardianIndex = -1;

		SV.selection.transform.position = hitPos + new Vector3(0, 0.2f, 0);
		
		AudioManager.Play2D(sound.createGuardian);
		
		gui.CancelSelection(false);
	}

	/// <summary>
	/// Spawns the cross effect from the Particles pool at the world origin.
	/// </summary>
	private void DisplayTextureOnScreen()
	{
		PoolManager.Pools["Particles"].Spawn(crossFx, Vector3.zero, Quaternion.identity);
	}

	/// <summary>
	/// Spawns the success effect from the Particles pool at the given position.
	/// </summary>
	private void DisplaySuccessOnScreen(Vector3 pos)
	{
		PoolManager.Pools["Particles"].Spawn(successFx, pos, Quaternion.identity);
	}

	/// <summary>
	/// Clearing the tooltip guardian choice makes any running guardian buy-button loop exit.
	/// </summary>
	private void CreateTower(int _selectedTowerIndex)
	{
		_selectedGuardianIndex = -1;
		selectedTowerIndex = _selectedTowerIndex;

		AudioManager.Play2D(sound.tap);

		ShowTooltipMenuTowers(selectedTowerIndex);
	}

	/// <summary>
	/// Setting the tower index to -1 ends any running tower buy-button loop, because that loop
	/// exits when the index differs from its snapshot.
	/// </summary>
	private void CreateGuardian(int index)
	{
		_selectedGuardianIndex = index;
		selectedTowerIndex = -1;

		AudioManager.Play2D(sound.tap);

		ShowTooltipMenuGuardians();
	}

	public void ShowTowerMenu()
	{
		AudioManager.Play2D(sound.grid);

		panels.tooltip.SetActive(false);
		panels.towerButtons.SetActive(true);
	}

	/// <summary>
	/// Describes the already placed guardian in gui.guardianAI, which must be set. Its Path is
	/// cleared and its range shown. The buy button stays hidden, and the price appears as the mana
	/// row instead.
	/// </summary>
	public void ShowGuardianMenu()
	{
		panels.tooltip.SetActive(true);
		panels.towerButtons.SetActive(false);

		buttons.button_buyGuadian.gameObject.SetActive(false);

		gui.guardianAI.Path.Clear();
		gui.guardianAI.rangeInd.renderer.enabled = true;
		GuardianAI guardianAI = gui.guardianAI;

		labels.towerName.text = guardianAI.name;
		Localize(labels.properties, "desc" + guardianAI.name);

		images.avatar.sprite = guardianAvatar[guardianAI.objectId];

		icons.icon1.gameObject.SetActive(true);
		icons.icon1.sprite = sprites.damage;
		// The damage rating sums the three damage values. For example, 2 + 3 + 2 = 7 rates High;
		// 11 or more rates Higher, and under 3 rates Low.
		float sumDamages = guardianAI.upgLevel.damages[0] + guardianAI.upgLevel.damages[1] + guardianAI.upgLevel.damages[2];
		if(sumDamages>=11)
			labels.label1.text = Localize("Higher");
		else if(sumDamages>=7)
			labels.label1.text = Localize("High");
		else if(sumDamages>=5)
			labels.label1.text = Localize("Moderate");
		else if(sumDamages>=3)
			labels.label1.text = Localize("Average");
		else
			labels.label1.text = Localize("Low");
		
		icons.icon2.gameObject.SetActive(true);
		icons.icon2.sprite = sprites.speed;
		if(guardianAI.upgLevel.speed>=4)
			labels.label2.text = Localize("Fast");
		else if(guardianAI.upgLevel.speed>=3)
			labels.label2.text = Localize("Average");
		else
			labels.label2.text = Localize("Slow");
		
		icons.icon3.gameObject.SetActive(true);
		icons.icon3.sprite = sprites.health;
		// Health bands from the top: 35 or more is Robust, 28 Strong, 20 Moderate, 12 Average. A
		// value of 25, for example, rates Moderate.
		if(guardianAI.upgLevel.health>=35)
			labels.label3.text = Localize("Robust");
		else if(guardianAI.upgLevel.health>=28)
			labels.label3.text = Localize("Strong");
		else if(guardianAI.upgLevel.health>=20)
			labels.label3.text = Localize("Moderate");
		else if(guardianAI.upgLevel.health>=12)
			labels.label3.text = Localize("Average");
		else
			labels.label3.text = Localize("Weak");

		icons.icon4.gameObject.SetActive(true);
		if(guardianAI.upgLevel.isMassiveShot)
		{
			icons.icon4.sprite = sprites.massiveShotOn;
			labels.label4.text = Localize("Active");
		}
		else
		{
			icons.icon4.sprite = sprites.massiveShotOff;
			labels.label4.text = Localize("None");
		}
		
		icons.icon5.gameObject.SetActive(true);
		icons.icon5.sprite = sprites.mana;
		labels.label5.text = "" + guardianAI.upgLevel.price;

		icons.icon6.gameObject.SetActive(false);
		labels.label6.text = "";
	}

	/// <summary>
	/// Describes the enemy in gui.tweenMove. Its stats come from PoolManager.Props keyed by the
	/// object's name, so that name must be a key there.
	/// </summary>
	public void ShowEnemyMenu()
	{
		_selectedGuardianIndex = -1;

		DisableTooltipButtons();

		panels.tooltip.SetActive(true);
		panels.towerButtons.SetActive(false);

		Properties properties = PoolManager.Props[gui.tweenMove.gameObject.name];

		gui.tweenMove.rangeInd.renderer.enabled = true;

		labels.towerName.text = properties.name;
		labels.properties.text = Localize(properties.name + ".desc");

		images.avatar.sprite = GetEnemyAvatar(properties.name);

		icons.icon1.gameObject.SetActive(true);
		icons.icon1.sprite = sprites.damage;
		// Zero damage falls through every threshold to the bomber tests: bombers rate Higher,
		// others None. Negative damage ends at Low.
		if(properties.damage>=11)
			labels.label1.text = Localize("Higher");
		else if(properties.damage>=7)
			labels.label1.text = Localize("High");
		else if(properties.damage>=5)
			labels.label1.text = Localize("Moderate");
		else if(properties.damage>=3)
			labels.label1.text = Localize("Average");
		else if(properties.damage==0 && properties.bomber.enabled)
			labels.label1.text = Localize("Higher");
		else if(properties.damage==0 && !properties.bomber.enabled)
			labels.label1.text = Localize("None");
		else
			labels.label1.text = Localize("Low");
		
		icons.icon2.gameObject.SetActive(true);
		icons.icon2.sprite = sprites.speed;
		if(properties.myMove.speed>=3.5f)
			labels.label2.text = Localize("Fast");
		else if(properties.myMove.speed>=2.5f)
			labels.label2.text = Localize("Average");
		else
			labels.label2.text = Localize("Slow");
		
		icons.icon3.gameObject.SetActive(true);
		icons.icon3.sprite = sprites.health;
		// Example: an orghealth of 120 is below 300 but at least 100, so it rates Robust.
		if(properties.orghealth>=300)
			labels.label3.text = Localize("Heavy");
		else if(properties.orghealth>=100)
			labels.label3.text = Localize("Robust");
		else if(properties.orghealth>=50)
			labels.label3.text = Localize("Strong");
		else if(properties.orghealth>=20)
			labels.label3.text = Localize("Moderate");
		else if(properties.orghealth>=12)
			labels.label3.text = Localize("Average");
		else
			labels.label3.text = Localize("Weak");

		icons.icon4.gameObject.SetActive(true);
		if(gui.tweenMove.armor)
			{
				icons.icon4.sprite = sprites.shieldOn;
				labels.label4.text = Localize("Active");
		}
		else
		{
			icons.icon4.sprite = sprites.shieldOff;
			labels.label4.text = Localize("None");
		}
		
		icons.icon5.gameObject.SetActive(true);
		icons.icon5.sprite = sprites.gold;
		// The gold row shows the first entry of pointsToEarn, and the skull row shows
		// damageToDeal.
		labels.label5.text = "" + properties.pointsToEarn[0];

		icons.icon6.gameObject.SetActive(true);
		icons.icon6.sprite = sprites.skull;
		labels.label6.text = "" + properties.damageToDeal;
	}

	/// <summary>
	/// Returns null when no sprite has the enemy's name, which leaves the avatar image with no
	/// sprite.
	/// </summary>
	private Sprite GetEnemyAvatar(string _name)
	{
		for(int i=0; i<enemyAvatar.Count; i++)
		{
			if(enemyAvatar[i].name == _name)
			{
				return enemyAvatar[i];
			}
		}
		return null;
	}

	private void SellTower()
	{
		AudioManager.Play2D(sound.sell);

		// The tower is the parent of the object holding gui.upgrade.
		GameObject parent = gui.upgrade.transform.parent.gameObject;
		gui.SellTower(parent);

		//Preventing error: MissingReferenceException: The object of type 'GameObject' has been destroyed
		SV.selection = parent;
	}

	/// <summary>
	/// Fills the tooltip for a placed tower. Name, description and avatar come from gui.upgrade as
	/// it stands before SetTowerComponents(tower); the level stats are read after that call, from
	/// options[curLvl]. The icon4 row shows the upgradeOff sprite with None.
	/// </summary>
	public void ShowUpgradeMenu(GameObject tower)
	{
		_selectedGuardianIndex = -1;

		panels.tooltip.SetActive(true);
		panels.towerButtons.SetActive(false);

		SV.showUpgrade = true;

		if (gui.towerBase)
		{
			gui.towerBase.rangeInd.renderer.enabled = false;
		}

		// Finds the index of the sprite in towerAvatar that has the tower object's name. A name
		// missing from the list gives -1, which the towerAvatar lookup below cannot take.
		int towerIndex = GetTowerIndex(gui.upgrade.gameObject.name);

		labels.towerName.text = Localize(gui.upgrade.gameObject.name);
		labels.properties.text = Localize("tower.desc." + towerIndex);

		images.avatar.sprite = towerAvatar[towerIndex];

		gui.SetTowerComponents(tower);

		int curLvl = gui.upgrade.curLvl;
		UpgOptions upgOptions = gui.upgrade.options[curLvl];

		gui.towerBase.rangeInd.renderer.enabled = true;

		icons.icon1.gameObject.SetActive(true);
		icons.icon1.sprite = sprites.damage;
		if(upgOptions.damage>=11)
			labels.label1.text = Localize("Higher");
		else if(upgOptions.damage>=7)
			labels.label1.text = Localize("High");
		else if(upgOptions.damage>=5)
			labels.label1.text = Localize("Moderate");
		else if(upgOptions.damage>=3)
			labels.label1.text = Localize("Average");
		else
			labels.label1.text = Localize("Low");
		
		icons.icon2.gameObject.SetActive(true);
		icons.icon2.sprite = sprites.speed;
		// shootDelay rates inversely: a delay of 3 or more is Slow, 2 to under 3 is Average, and
		// below 2 is Fast.
		if(upgOptions.shootDelay>=3)
			labels.label2.text = Localize("Slow");
		else if(upgOptions.shootDelay>=2)
			labels.label2.text = Localize("Average");
		else
			labels.label2.text = Localize("Fast");
		
		icons.icon3.gameObject.SetActive(true);
		icons.icon3.sprite = sprites.radius;
		if(upgOptions.radius>=11)
			labels.label3.text = Localize("Long");
		else if(upgOptions.radius>=9)
			labels.label3.text = Localize("Average");
		else
			labels.label3.text = Localize("Short");

		icons.icon4.gameObject.SetActive(true);
		icons.icon4.sprite = sprites.upgradeOff;
		labels.label4.text = Localize("None");
		
		icons.icon5.gameObject.SetActive(false);
		labels.label5.text = "";

		icons.icon6.gameObject.SetActive(false);
		labels.label6.text = "";

		StartCoroutine(ShowUpgradeButtonTowers());
	}

	private int GetTowerIndex(string _name)
	{
		for(int i=0; i<towerAvatar.Count; i++)
		{
			if(towerAvatar[i].name == _name)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Shows the sell button with its rounded price, and the upgrade button with its price when an
	/// upgrade is available. It then swaps the upgrade sprite each frame by affordability until the
	/// tooltip closes. When no upgrade is available, it waits one frame and still enters the loop,
	/// updating the hidden button.
	/// </summary>
	IEnumerator ShowUpgradeButtonTowers()
	{
		DisableTooltipButtons();
		
		buttons.button_sell.gameObject.SetActive(true);
		buttons.button_sell.GetComponentInChildren<Text>().text = "" + Mathf.Round(gui.GetSellPrice());
		if (gui.AvailableUpgrade())
		{
			buttons.button_upgrade.gameObject.SetActive(true);
			buttons.button_upgrade.GetComponentInChildren<Text>().text = "" + gui.GetUpgradePrice();
		} 
		else 
		{
			buttons.button_upgrade.gameObject.SetActive(false);
			yield return null;
		}

		Image button = buttons.button_upgrade.GetComponent<Image>();
		while (true)
		{
			if (panels.tooltip.activeSelf == false)
			{
				yield break;
			}

			if (gui.AffordableUpgrade())
			{
				button.sprite = sprites.towerUpgradeOn;
			}
			else
			{
				button.sprite = sprites.towerUpgradeOff;
			}

			yield return null;
		}
	}

	/// <summary>
	/// After the upgrade, the menu is rebuilt so the stats and prices match the tower's new level.
	/// </summary>
	private void Upgrade()
	{
		if (buttons.button_upgrade.GetComponent<Image>().sprite.name.Contains("DISABLED"))
			return;

		AudioManager.Play2D(sound.upgrade);

		gui.UpgradeTower();
		
		ShowUpgradeMenu(gui.upgrade.gameObject);
	}

	/// <summary>
	/// The shown price is the base cost. The loop ends when the tooltip closes or another tower is
	/// picked, so only the newest loop keeps setting the sprite.
	/// </summary>
	IEnumerator ShowBuyButtonTowers(UpgOptions upgOptions)
	{
		int __selectedTowerIndex = selectedTowerIndex;
		
		DisableTooltipButtons();
		buttons.button_buyTower.gameObject.SetActive(true);
		Image button = buttons.button_buyTower.GetComponent<Image>();
		buttons.button_buyTower.GetComponentInChildren<Text>().text = "" + upgOptions.cost[0];

		while (true)
		{
			if (panels.tooltip.activeSelf == false || __selectedTowerIndex != selectedTowerIndex)
			{
				yield break;
			}
			
			if (GameHandler.resources >= upgOptions.cost[0])
			{
				button.sprite = sprites.palomitaOn;
			} 
			else 
			{
				button.sprite = sprites.palomitaOff;
			}

			yield return null;
		}
	}

	/// <summary>
	/// The price is read once at the start. The loop ends when the tooltip closes, or when the
	/// tooltip choice is cleared or changes.
	/// </summary>
	IEnumerator ShowBuyButtonGuardians()
	{
		int __selectedGuardianIndex = _selectedGuardianIndex;

		DisableTooltipButtons();
		buttons.button_buyGuadian.gameObject.SetActive(true);
		Image button = buttons.button_buyGuadian.GetComponent<Image>();

		float price = gui.guardianScript.guardianAI[_selectedGuardianIndex].GetPrice();
		buttons.button_buyGuadian.GetComponentInChildren<Text>().text = "" + price;
		
		while (true)
		{
			if (panels.tooltip.activeSelf == false || _selectedGuardianIndex == -1 || __selectedGuardianIndex != _selectedGuardianIndex)
			{
				yield break;
			}
			
			if (GameHandler.mana >= price)
			{
				button.sprite = sprites.palomitaOn;
				buttons.button_watchAd.gameObject.SetActive(false);
			} 
			else 
			{
				// The ad button appears only when mana is short and an ad is ready, and not in the
				// Level11 tutorial before any guardian was placed.
				if (GUILogic.levelName == "Level11" && SV.gameMode == GameMode.Levels && !guardianInstalled)
				{
					buttons.button_watchAd.gameObject.SetActive(false);
				}
				else if (Advertisement.isReady ())
				{
					buttons.button_watchAd.gameObject.SetActive(true);
				}
				else
				{
					buttons.button_watchAd.gameObject.SetActive(false);
				}
				button.sprite = sprites.palomitaOff;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Shows the stats of the base option of tower type index before purchase. An index outside 0
	/// to 3 leaves the name label as it was.
	/// </summary>
	public void ShowTooltipMenuTowers(int index)
	{
		panels.tooltip.SetActive(true);

		SV.showUpgrade = false;
		
		UpgOptions upgOptions = gui.towerScript.towerUpgrade[index].options[0];

		switch (index)
		{
			case 0:
				labels.towerName.text = Localize("Arbalet");
				break;
			case 1:
				labels.towerName.text = Localize("Thunder");
				break;
			case 2:
				labels.towerName.text = Localize("Catapult");
				break;
			case 3:
				labels.towerName.text = Localize("Cannon");
				break;
			default:
				break;
		}
		labels.properties.text = Localize("tower.desc." + index);
		
		images.avatar.sprite = towerAvatar[index];

		icons.icon1.gameObject.SetActive(true);
		icons.icon1.sprite = sprites.damage;
		if(upgOptions.damage>=11)
			labels.label1.text = Localize("Higher");
		else if(upgOptions.damage>=7)
			labels.label1.text = Localize("High");
		else if(upgOptions.damage>=5)
			labels.label1.text = Localize("Moderate");
		else if(upgOptions.damage>=3)
			labels.label1.text = Localize("Average");
		else
			labels.label1.text = Localize("Low");
		
		icons.icon2.gameObject.SetActive(true);
		icons.icon2.sprite = sprites.speed;
		if(upgOptions.shootDelay>=3)
			labels.label2.text = Localize("Slow");
		else if(upgOptions.shootDelay>=2)
			labels.label2.text = Localize("Average");
		else
			labels.label2.text = Localize("Fast");
		
		icons.icon3.gameObject.SetActive(true);
		icons.icon3.sprite = sprites.radius;
		if(upgOptions.radius>=11)
			labels.label3.text = Localize("Long");
		else if(upgOptions.radius>=9)
			labels.label3.text = Localize("Average");
		else
			labels.label3.text = Localize("Short");
		
		icons.icon4.gameObject.SetActive(true);
		icons.icon4.sprite = sprites.upgradeOff;
		labels.label4.text = Localize("None");

		icons.icon5.gameObject.SetActive(false);
		labels.label5.text = "";

		icons.icon6.gameObject.SetActive(false);
		labels.label6.text = "";

		StartCoroutine(ShowBuyButtonTowers(upgOptions));
	}

	/// <summary>
	/// Describes the guardian template at the tooltip choice, so _selectedGuardianIndex must be 0
	/// to 3. Unlike ShowGuardianMenu, the mana row is hidden, because the buy button carries the
	/// price.
	/// </summary>
	public void ShowTooltipMenuGuardians()
	{
		panels.tooltip.SetActive(true);
		panels.towerButtons.SetActive(false);

		buttons.button_buyGuadian.gameObject.SetActive(true);

		SV.showUpgrade = false;

		GuardianAI guardianAI = gui.guardianScript.guardianAI[_selectedGuardianIndex];

		labels.towerName.text = guardianAI.name;
		Localize(labels.properties, "desc" + guardianAI.name);
		images.avatar.sprite = guardianAvatar[_selectedGuardianIndex];

		icons.icon1.gameObject.SetActive(true);
		icons.icon1.sprite = sprites.damage;
		float sumDamages = guardianAI.upgLevel.damages[0] + guardianAI.upgLevel.damages[1] + guardianAI.upgLevel.damages[2];
		if(sumDamages>=11)
			labels.label1.text = Localize("Higher");
		else if(sumDamages>=7)
			labels.label1.text = Localize("High");
		else if(sumDamages>=5)
			labels.label1.text = Localize("Moderate");
		else if(sumDamages>=3)
			labels.label1.text = Localize("Average");
		else
			labels.label1.text = Localize("Low");
		
		icons.icon2.gameObject.SetActive(true);
		icons.icon2.sprite = sprites.speed;
		if(guardianAI.upgLevel.speed>=4)
			labels.label2.text = Localize("Fast");
		else if(guardianAI.upgLevel.speed>=3)
			labels.label2.text = Localize("Average");
		else
			labels.label2.text = Localize("Slow");
		
		icons.icon3.gameObject.SetActive(true);
		icons.icon3.sprite = sprites.health;
		if(guardianAI.upgLevel.health>=35)
			labels.label3.text = Localize("Robust");
		else if(guardianAI.upgLevel.health>=28)
			labels.label3.text = Localize("Strong");
		else if(guardianAI.upgLevel.health>=20)
			labels.label3.text = Localize("Moderate");
		else if(guardianAI.upgLevel.health>=12)
			labels.label3.text = Localize("Average");
		else
			labels.label3.text = Localize("Weak");
		
		icons.icon4.gameObject.SetActive(true);
		if(guardianAI.upgLevel.isMassiveShot)
		{
			icons.icon4.sprite = sprites.massiveShotOn;
			labels.label4.text = Localize("Active");
		}
		else
		{
			icons.icon4.sprite = sprites.massiveShotOff;
			labels.label4.text = Localize("None");
		}
		
		icons.icon5.gameObject.SetActive(false);
		labels.label5.text = "";

		icons.icon6.gameObject.SetActive(false);
		labels.label6.text = "";

		StartCoroutine(ShowBuyButtonGuardians());
	}

	/// <summary>
	/// flag true reloads the current level; false goes to the Levels scene. timeScale goes back to
	/// 1 first because SetLevel's wait runs on scaled time: at the paused 0.0001, a one-second wait
	/// would last about 10000 s.
	/// </summary>
	void LoadLevel(bool flag)
	{
		Time.timeScale = 1;
		SV.showExit = true;
		DisableMenus(true);

		// Adds the seconds since this level loaded to the stored play time.
		PlayerPrefs.SetFloat("PlayedTime", PlayerPrefs.GetFloat("PlayedTime")+Time.timeSinceLevelLoad);

		if(flag)
			StartCoroutine(SetLevel(GUILogic.levelName, 1));
		else
			StartCoroutine(SetLevel("Levels", 1));
	}
	
	/// <summary>
	/// Restores the stored game speed rather than 1, and brings back the main menu and, in the
	/// Level11 tutorial, the help panel.
	/// </summary>
	void ResumeGame()
	{
		if (GUILogic.levelName == "Level11" && SV.gameMode == GameMode.Levels)
		{
			panels.help.SetActive(true);
		}
		SV.showExit = false;
		Time.timeScale = SV.timeScale;
		panels.pause.SetActive(false);
		panels.mainMenu.SetActive(true);
	}

	/// <summary>
	/// Steps the volume 1 → 0.66 → 0.33 → 0 → 1, keyed on the current sprite's name. A sprite with
	/// any other name leaves the volume unchanged.
	/// </summary>
	void VolumeChange()
	{
		Image image = buttons.button_sound.GetComponent<Image>();
		switch(image.sprite.name){
		case "audi1":
			AudioListener.volume = 0.66f;
			image.sprite = sprites.audio2;
			break;
		case "audi2":
			AudioListener.volume = 0.33f;
			image.sprite = sprites.audio3;
			break;
		case "audi3":
			AudioListener.volume = 0f;
			image.sprite = sprites.audio4;
			break;
		case "audi4":
			AudioListener.volume = 1f;
			image.sprite = sprites.audio1;
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Toggles music and saves the setting under Music; the sprite pairing matches the one in
	/// Pause.
	/// </summary>
	void ManageBGM()
	{
		if(SV.music==0)
		{
			SV.music = 1;
			PlayerPrefs.SetInt("Music", 1);
			AudioManager.ManageBGM(true);
			buttons.button_music.GetComponent<Image>().sprite = sprites.musicOff;
		}
		else
		{
			SV.music = 0;
			PlayerPrefs.SetInt("Music", 0);
			AudioManager.ManageBGM(false);
			buttons.button_music.GetComponent<Image>().sprite = sprites.musicOn;
		}
	}
	
	/// <summary>
	/// Stops every coroutine and invoke of this component, including the victory count-up and the
	/// button loops. It disables the button's collider against repeat taps and resets timeScale so
	/// the load wait can finish. Button names other than the three listed get only these steps.
	/// </summary>
	public void ExitMenu(GameObject button)
	{
		StopAllCoroutines();
		CancelInvoke();
		button.collider.enabled = false;
		Time.timeScale = 1;

		if (button.name == "Menu")
		{
			StartCoroutine(SetLevel("Levels", 0));
		}
		else if (button.name == "Restart")
		{
			StartCoroutine(SetLevel(GUILogic.levelName, 0));
		}
		else if (button.name == "MenuVictory")
		{	
			// Fills every breakdown row with its final value, because stopping the count-up may
			// have left them partial.
			panels.crystals.SetActive(true);
			panels.stars.SetActive(true);
			panels.extra.SetActive(true);
			panels.total.SetActive(true);
			
			labels.crystals.text = "" + GameHandler.crystals;
			labels.stars.text = "" + GameHandler.stars;
			labels.extra.text = "" + ((GameHandler.upgFactor.crystals) * 100 - 100) + "%";
			labels.totalCrystals.text = "" + Mathf.Round(totalCrystals);

			StartCoroutine(SetLevel("Levels", 1));
		}
	}

	/// <summary>
	/// Shows the loading panel, fades to black over one second, waits delay seconds of scaled time,
	/// then loads the scene asynchronously.
	/// </summary>
	IEnumerator SetLevel(string levelName, float delay)
	{
		CancelInvoke();
		panels.loading.SetActive(true);

		iTween.CameraFadeAdd();
		iTween.CameraFadeTo(1, 1);
		yield return new WaitForSeconds(delay);

		AsyncOperation async = Application.LoadLevelAsync(levelName);
		yield return async;
	}

	/// <summary>
	/// Both helpers look up the key through I2 Localization's ScriptLocalization.Get; this overload
	/// writes the result into the given Text.
	/// </summary>
	private void Localize(Text text, String key)
	{
		text.text = ScriptLocalization.Get(key);
	}

	private String Localize(String key)
	{
		return ScriptLocalization.Get(key);
	}
}
