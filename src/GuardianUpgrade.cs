/*
 * Runs the menu scene. Start fades the camera in and shows the main menu. It may then raise the
 * help panel or a rate/congrats panel, and finally wires the buttons to handlers. The handlers
 * open and close sub-panels: achievements, encyclopedia, guardian upgrades, tower upgrades, shop
 * and level select. They also set the static flags isInteractive, panelOpened and levelSelected.
 * Guardian and tower purchases spend SV.crystals and write the new level to PlayerPrefs and to
 * SV.upgGuardians or SV.upgTowers, then redraw by calling the same display method again.
 * StartLevel and Back leave the scene through the Loading coroutine, which loads another scene
 * asynchronously.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Menu controller. The nested [Serializable] classes only group inspector references. The handlers
/// share selection state through the private fields below, so the display methods (GetGuardian,
/// SetTower) must run before the matching upgrade buttons are used.
/// </summary>
public class GuardianUpgrade : MonoBehaviour
{
    /// <summary>
    /// Text targets for the guardian panel, the level-select panel and the rate panel. The crystals
    /// label is rewritten every frame by Update.
    /// </summary>
    [Serializable]
    public class lbl
    {
        public Text guardianName;
        public Text guardianDescription;
        public Text modeDesc;
        public Text warning;
        public Text currentLevel;
        public Text guardianUpgradeCost;
        public Text levelName;
        public Text crystals;
        public Text rateTitle;
        public Text rateDesc;
    }
    public lbl labels = new lbl();
    
    /// <summary>
    /// Root objects of each screen, switched with SetActive. Closing any sub-panel re-enables
    /// mainMenu, and opening one through GetMenu disables it.
    /// </summary>
    [Serializable]
    public class pan
    {
        public GameObject mainMenu;
        public GameObject levelSelect;
        public GameObject guardians;
        public GameObject archievements;
        public GameObject enciclopedia;
        public GameObject towers;
        public GameObject upgradeLevels;
        public GameObject upgradeProps;
        public GameObject shop;
        public GameObject loading;
        public GameObject help;
        public GameObject rate;
        public GameObject social;
        public GameObject guardianNextLevel;
        public GameObject guardianProps;
        public GameObject maxLevel;
    }
    public pan panels = new pan();


    /// <summary>
    /// Scales for the guardian stat bars. Each max value is the stat that fills a whole row of
    /// barritasCount images, and maxLevels is the zero-based level at which upgrading stops.
    /// </summary>
    [Serializable]
    public class guardProps
    {
        public int maxHealth;
        public int maxDamage;
        public int maxSpeed;
        public int maxMana;
        public int maxSpecial;
        public int maxLevels;
        public int barritasCount;
    }
    public guardProps guardianProps = new guardProps();
    /// <summary>
    /// Enabled half a second into Start and destroyed three seconds after that.
    /// </summary>
    public GameObject clouds;
    /// <summary>
    /// Targets that SetEnemy fills with localized rating words, numbers and the armor shield
    /// sprite.
    /// </summary>
    [Serializable]
    public class enemProps
    {
        public Text health;
        public Text damage;
        public Text speed;
        public Text gold;
        public Text armor;
        public Image armorIcon;
        public Text life;
    }
    public enemProps enemyProps = new enemProps();

    /// <summary>
    /// Holds the guardianAI array that GetGuardian indexes with 0 Pepo, 1 Zagi, 2 Tiko, 3 Rapu.
    /// </summary>
    public GuardianManager guardianScript;

    /// <summary>
    /// damage to extra are the six steps of a normal tower (indexes 0-5). gold to totalMana are the
    /// seven steps of the properties page (indexes 0-6). Both sets feed the same step index into
    /// SetTowerUpgradeLevel.
    /// </summary>
    [Serializable]
    public class upgLevels
    {
        public Button damage;
        public Button range;
        public Button costs;
        public Button time;
        public Button sold;
        public Button extra;
        public Button gold;
        public Button mana;
        public Button manaSpeed;
        public Button health;
        public Button crystals;
        public Button coins;
        public Button totalMana;
    }
    public upgLevels upgradeLevels = new upgLevels();

    [Serializable]
    public class towProps
    {
        public Text title;
        public Text description;
        public Text levelDesc;
        public Text cost;
        public Image avatar;
    }
    public towProps towerProps = new towProps();

    /// <summary>
    /// Each object is a row whose child Images are the bars for one stat at the guardian's current
    /// level.
    /// </summary>
    [Serializable]
    public class curLvlProps
    {
        public GameObject damage;
        public GameObject speed;
        public GameObject health;
        public GameObject mana;
        public GameObject special;
    }
    public curLvlProps currentLevelProps = new curLvlProps();

    /// <summary>
    /// Same layout as currentLevelProps, drawn from the next level's data. It is hidden when the
    /// guardian is at maxLevels.
    /// </summary>
    [Serializable]
    public class nxtLvlProps
    {
        public GameObject damage;
        public GameObject speed;
        public GameObject health;
        public GameObject mana;
        public GameObject special;
    }
    public nxtLvlProps nextLevelProps = new nxtLvlProps();

    /// <summary>
    /// Scratch bar count that GetGuardian reuses for each row in turn.
    /// </summary>
    private int length;
    /// <summary>
    /// 0 Pepo, 1 Zagi, 2 Tiko, 3 Rapu. SetUpgrade switches on it to know which save key to write.
    /// Close("Guardians") resets it to 0.
    /// </summary>
    private int selectedGuardianIndex;
    /// <summary>
    /// 0 Arbalet, 1 Thunder, 2 Catapult, 3 Cannon, 4 the properties page. Catapult is 2 and Cannon
    /// is 3 in every switch below, even though the buttons are wired in the other order.
    /// </summary>
    private int selectedTowerIndex;
    private int selectedMenuIndex;
    private GuardianAI guardianAI;
    /// <summary>
    /// After GetGuardian returns, this holds the next level's data unless the guardian is maxed, in
    /// which case it holds the current level's. SetUpgrade charges its cost.
    /// </summary>
    private GuardianAI.UpgLevels upgLevel;
    /// <summary>
    /// Zero-based guardian level read from SV.upgGuardians. The label shows it plus one.
    /// </summary>
    private int currentLevel;
    [Serializable]
    public class towCosts
    {
        public List<int> arbalet;
        public List<int> thunder;
        public List<int> catapult;
        public List<int> cannon;
        public List<int> properties;
    }
    public towCosts costs = new towCosts();
    /// <summary>
    /// Set true when the main menu is usable, and false while a sub-panel, level select or the rate
    /// panel is up.
    /// </summary>
    public static bool isInteractive;
    /// <summary>
    /// True from LoadLevel until level select is closed by Close or ESC.
    /// </summary>
    public static bool levelSelected;
    /// <summary>
    /// True while a sub-panel or the rate panel is open. Cleared by Close, CheckESC and RateApp.
    /// </summary>
    public static bool panelOpened;
    public AudioClip introMusic;
    public AudioClip tapClip;
    public List<Texture> enemyAvatar;
    public List<Sprite> guardianAvatars = new List<Sprite>();
    public List<Sprite> towerAvatars = new List<Sprite>();
    /// <summary>
    /// Number of upgrade steps already bought for the selected tower. The step whose index equals
    /// this value is the next one on offer.
    /// </summary>
    int currentTowerLevel;
    private AudioSource audioManager;
    /// <summary>
    /// Parallel lists: button i in encyclopediaButtons shows the prefab at index i of
    /// encyclopediaReff. SetEncicBlock uses index 20, so both need at least 21 entries.
    /// </summary>
    public List<Button> encyclopediaButtons;
    public List<GameObject> encyclopediaReff;

    [Serializable]
    public class encicBlocks
    {
        public GameObject block1;
        public GameObject block2;
    }
    public encicBlocks enciclopediaBlocks = new encicBlocks();

    [Serializable]
    public class encicProps
    {
        public Image avatar;
        public Text title;
        public Text desc;
    }
    public encicProps enciclopediaProps = new encicProps();

    [Serializable]
    public class btns
    {
        public Button guardianUpgrade;
        public Button towerUpgrade;
        public Button back;
        public Button achievments;
        public Button encyclopedia;
        public Button upgrades;
        public Button towers;
        public Button store;
        public Button closeAchiev;
        public Button encycPage1;
        public Button encycPage2;
        public Button closeEncyc;
        public Button pepo;
        public Button zagi;
        public Button tiko;
        public Button rapu;
        public Button closeGuardianUpgrade;
        public Button arbalet;
        public Button thunder;
        public Button cannon;
        public Button catapult;
        public Button props;
        public Button closeTowerUpgrade;
        public Button closeShop;
        public Button startLevel;
        public Button difficulty;
        public Button gameMode;
        public Button closeLevelSelect;
        public Button rateNo;
        public Button rateYes;
        public Button crystals;
    }
    public btns buttons = new btns();

    /// <summary>
    /// Each upgrade step has three sprites: a plain one, an a-prefixed one and an i-prefixed one.
    /// SetTower picks among them by comparing the step to currentTowerLevel. SetTowerUpgradeLevel
    /// offers a purchase only when the button's sprite name contains "active", so the names of
    /// these assets decide which step is buyable.
    /// </summary>
    [Serializable]
    public class spts
    {
        public Sprite shieldon;
        public Sprite shieldoff;
        public Sprite barritaon;
        public Sprite barritaoff;
        public Sprite damage;
        public Sprite adamage;
        public Sprite idamage;
        public Sprite range;
        public Sprite arange;
        public Sprite irange;
        public Sprite costs;
        public Sprite acosts;
        public Sprite icosts;
        public Sprite time;
        public Sprite atime;
        public Sprite itime;
        public Sprite sold;
        public Sprite asold;
        public Sprite isold;
        public Sprite extra;
        public Sprite aextra;
        public Sprite iextra;
        public Sprite gold;
        public Sprite agold;
        public Sprite igold;
        public Sprite mana;
        public Sprite amana;
        public Sprite imana;
        public Sprite manaSpeed;
        public Sprite amanaSpeed;
        public Sprite imanaSpeed;
        public Sprite health;
        public Sprite ahealth;
        public Sprite ihealth;
        public Sprite crystals;
        public Sprite acrystals;
        public Sprite icrystals;
        public Sprite coins;
        public Sprite acoins;
        public Sprite icoins;
        public Sprite totalMana;
        public Sprite atotalMana;
        public Sprite itotalMana;
        
    }
    public spts sprites = new spts();
    public Image levelAvatar;
    /// <summary>
    /// Set by LoadLevel. SetDifficulty reads it to lock difficulty on the first play of Level11.
    /// </summary>
    public static string currentLevelName;
    /// <summary>
    /// Stars of the selected level. SetGameMode needs 3 before survival mode can start.
    /// </summary>
    private int currentLevelStars;
    private static Dictionary<string, int> db;

    /// <summary>
    /// Coroutine. The panels stay hidden during the fade, and the button listeners are attached
    /// only after both half-second waits, so clicks in the first second do nothing.
    /// </summary>
    IEnumerator Start()
    {
        // WaitForSeconds runs on scaled time, so a time scale of 0 carried over from another scene
        // would stall this coroutine.
        Time.timeScale = 1f;
        // Starts with every panel off, so that only the fade and the clouds are visible at first.
        panels.guardians.SetActive(false);
        panels.towers.SetActive(false);
        panels.archievements.SetActive(false);
        panels.enciclopedia.SetActive(false);
        panels.shop.SetActive(false);
        panels.levelSelect.SetActive(false);
        panels.rate.SetActive(false);
        panels.loading.SetActive(false);
        panels.mainMenu.SetActive(false);
        buttons.crystals.gameObject.SetActive(false);

        levelSelected = false;
        panelOpened = false;
        AudioManager.Play(introMusic);

        // Adds the fade overlay and fades from fully covered to clear over one second.
        iTween.CameraFadeAdd();
        iTween.CameraFadeFrom(1f, 1f);
        yield return new WaitForSeconds(0.5f);
        clouds.SetActive(true);
        Destroy(clouds, 3f);
        yield return new WaitForSeconds(0.5f);
        panels.mainMenu.SetActive(true);
        buttons.crystals.gameObject.SetActive(true);
        // A progress of -1 for Level11 is taken as the first level not yet done. In that case the
        // help panel is shown and isInteractive is not set true here.
        if (TweenMoveLevels.stLevelProgress["Level11"] == -1)
        {
            panels.help.SetActive(true);
        }
        else
        {
            isInteractive = true;
        }
        // Counts menu visits under "Rate". The prompt appears once the count passes 5 and
        // Level13's stored value is above 0. RateApp resets the count to -20 or -1000. From -20 it
        // takes 26 more visits to reach 6 and ask again, and from -1000 it takes 1006.
        int rates = PlayerPrefs.GetInt("Rate");
        rates++;
        PlayerPrefs.SetInt("Rate", rates);
        if (rates > 5 && PlayerPrefs.GetInt("Level13") > 0)
        {
            panels.rate.SetActive(true);
            labels.rateTitle.text = Localize("Rate App");
            labels.rateDesc.text = Localize("rate");
            panels.help.SetActive(false);
            isInteractive = false;
            panelOpened = true;
            panels.mainMenu.SetActive(false);
        }
        else if (GUILogic.levelName != null && GUILogic.levelName == "Level44")
        {
            panels.rate.SetActive(true);
            labels.rateTitle.text = Localize("Congrats");
            labels.rateDesc.text = Localize("congrats");
            panels.help.SetActive(false);
            isInteractive = false;
            panelOpened = true;
            panels.mainMenu.SetActive(false);
        }
        buttons.rateNo.onClick.AddListener(() => { RateApp(false); });
        buttons.rateYes.onClick.AddListener(() => { RateApp(true); });

        // The index passed with each guardian must match its slot in guardianScript.guardianAI and
        // guardianAvatars.
        buttons.pepo.onClick.AddListener(() => { GetGuardian("Pepo", 0); });
        buttons.zagi.onClick.AddListener(() => { GetGuardian("Zagi", 1); });
        buttons.tiko.onClick.AddListener(() => { GetGuardian("Tiko", 2); });
        buttons.rapu.onClick.AddListener(() => { GetGuardian("Rapu", 3); });
        buttons.closeGuardianUpgrade.onClick.AddListener(() => { Close("Guardians"); });
        buttons.guardianUpgrade.onClick.AddListener(() => { SetUpgrade(); });
        buttons.back.onClick.AddListener(() => { Back(); });
        // GetMenu types: 0 achievements, 1 encyclopedia, 2 guardians, 3 towers, 4 shop. The
        // crystals counter button also opens the shop.
        buttons.achievments.onClick.AddListener(() => { GetMenu(0); });
        buttons.encyclopedia.onClick.AddListener(() => { GetMenu(1); });
        buttons.upgrades.onClick.AddListener(() => { GetMenu(2); });
        buttons.towers.onClick.AddListener(() => { GetMenu(3); });
        buttons.store.onClick.AddListener(() => { GetMenu(4); });
        buttons.closeAchiev.onClick.AddListener(() => { Close("Achievements"); });
        // Goes through AddListenerSetEnemy so that each listener captures its own index. A lambda
        // written here would capture the single loop variable i and see its final value.
        for (int i = 0; i < encyclopediaButtons.Count; i++)
        {
            AddListenerSetEnemy(encyclopediaButtons[i], i);
        }
        buttons.encycPage1.onClick.AddListener(() => { SetEncicBlock(1); });
        buttons.encycPage2.onClick.AddListener(() => { SetEncicBlock(2); });
        buttons.closeEncyc.onClick.AddListener(() => { Close("Encyclopedia"); });
        // The name string is both the localization key for the title and the key into
        // SV.upgTowers, so "Props" must exist there too.
        buttons.arbalet.onClick.AddListener(() => { SetTower("Arbalet", 0); });
        buttons.thunder.onClick.AddListener(() => { SetTower("Thunder", 1); });
        buttons.cannon.onClick.AddListener(() => { SetTower("Cannon", 3); });
        buttons.catapult.onClick.AddListener(() => { SetTower("Catapult", 2); });
        buttons.props.onClick.AddListener(() => { SetTower("Props", 4); });
        buttons.closeTowerUpgrade.onClick.AddListener(() => { Close("Towers"); });
        // The same index means a different upgrade depending on selectedTowerIndex. Index 1 is
        // range for a tower and mana on the properties page.
        upgradeLevels.damage.onClick.AddListener(() => { SetTowerUpgradeLevel(0); });
        upgradeLevels.range.onClick.AddListener(() => { SetTowerUpgradeLevel(1); });
        upgradeLevels.costs.onClick.AddListener(() => { SetTowerUpgradeLevel(2); });
        upgradeLevels.time.onClick.AddListener(() => { SetTowerUpgradeLevel(3); });
        upgradeLevels.sold.onClick.AddListener(() => { SetTowerUpgradeLevel(4); });
        upgradeLevels.extra.onClick.AddListener(() => { SetTowerUpgradeLevel(5); });

        upgradeLevels.gold.onClick.AddListener(() => { SetTowerUpgradeLevel(0); });
        upgradeLevels.mana.onClick.AddListener(() => { SetTowerUpgradeLevel(1); });
        upgradeLevels.manaSpeed.onClick.AddListener(() => { SetTowerUpgradeLevel(2); });
        upgradeLevels.health.onClick.AddListener(() => { SetTowerUpgradeLevel(3); });
        upgradeLevels.crystals.onClick.AddListener(() => { SetTowerUpgradeLevel(4); });
        upgradeLevels.coins.onClick.AddListener(() => { SetTowerUpgradeLevel(5); });
        upgradeLevels.totalMana.onClick.AddListener(() => { SetTowerUpgradeLevel(6); });

        buttons.towerUpgrade.onClick.AddListener(() => { UpgradeTower(); });
        buttons.closeShop.onClick.AddListener(() => { Close("Shop"); });
        buttons.startLevel.onClick.AddListener(() => { StartLevel(); });
        buttons.gameMode.onClick.AddListener(() => { SetGameMode(buttons.gameMode.gameObject); });
        buttons.difficulty.onClick.AddListener(() => { SetDifficulty(buttons.difficulty.gameObject); });
        buttons.closeLevelSelect.onClick.AddListener(() => { Close("LevelSelect"); });
        buttons.crystals.onClick.AddListener(() => { GetMenu(4); });
    }

    void AddListenerSetEnemy(Button b, int index)
    {
        // The parameters b and index are fresh per call, so each closure keeps its own button and
        // index.
        b.onClick.AddListener(() => { SetEnemy(b, index); });
    }

    /// <summary>
    /// The crystals label is rewritten every frame, so purchases that change SV.crystals show
    /// without an explicit refresh.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CheckESC();
        }
        labels.crystals.text = "" + SV.crystals;
    }

    /// <summary>
    /// If any sub-panel is open, ESC closes all of them at once and returns to the main menu. It
    /// does this without the tap sound or the help check that Close does. The rate and help panels
    /// are not in the check, so ESC while either shows goes to Back and leaves the scene.
    /// </summary>
    void CheckESC()
    {
        if (panels.archievements.activeSelf || panels.enciclopedia.activeSelf || panels.guardians.activeSelf || panels.towers.activeSelf || panels.shop.activeSelf || panels.levelSelect.activeSelf)
        {
            panels.archievements.SetActive(false);
            panels.enciclopedia.SetActive(false);
            panels.guardians.SetActive(false);
            panels.towers.SetActive(false);
            panels.shop.SetActive(false);
            panels.levelSelect.SetActive(false);
            panels.mainMenu.SetActive(true);
            isInteractive = true;
            panelOpened = false;
            levelSelected = false;
        }
        else
        {
            Back();
        }
    }

    /// <summary>
    /// Hides one sub-panel by name and resets the guardian or tower selection to index 0.
    /// Afterwards it shows the help panel again if Level11's progress is still -1; otherwise it
    /// restores interaction. An unknown name only runs the shared steps.
    /// </summary>
    void Close(string action)
    {
        AudioManager.Play2D(tapClip);
        panelOpened = false;
        switch (action)
        {
            case "Guardians":
                selectedGuardianIndex = 0;
                panels.guardians.SetActive(false);
                break;
            case "LevelSelect":
                levelSelected = false;
                panels.levelSelect.SetActive(false);
                break;
            case "Achievements":
                panels.archievements.SetActive(false);
                break;
            case "Encyclopedia":
                panels.enciclopedia.SetActive(false);
                break;
            case "Towers":
                selectedTowerIndex = 0;
                panels.towers.SetActive(false);
                break;
            case "Shop":
                panels.shop.SetActive(false);
                break;
            default:
                break;
        }
        if (TweenMoveLevels.stLevelProgress["Level11"] == -1)
        {
            panels.help.SetActive(true);
        }
        else
        {
            isInteractive = true;
        }
        panels.mainMenu.SetActive(true);
    }

    /// <summary>
    /// Either answer closes the panel and re-enables the menu. The value written to "Rate" decides
    /// how many visits pass before Start asks again (see the counter in Start).
    /// </summary>
    void RateApp(bool flag)
    {
        panels.rate.SetActive(false);
        panels.mainMenu.SetActive(true);
        isInteractive = true;
        panelOpened = false;
        if (flag)
        {
            PlayerPrefs.SetInt("Rate", -1000);
            Application.OpenURL("market://details?id=YOUR_APP_ID");
        }
        else
        {
            PlayerPrefs.SetInt("Rate", -20);
        }
    }

    /// <summary>
    /// Each type hides the main menu and opens one panel with a default selection: encyclopedia
    /// page 1, guardian Pepo, tower Arbalet. For achievements, it sends ShowArchiviements to the
    /// object tagged "GPS", and DontRequireReceiver avoids an error if that object has no such
    /// method. A type outside 0-4 still blocks interaction but opens nothing.
    /// </summary>
    void GetMenu(int type)
    {
        AudioManager.Play2D(tapClip);
        panels.help.SetActive(false);
        isInteractive = false;
        panelOpened = true;
        switch (type)
        {
            case 0:
                panels.mainMenu.SetActive(false);
                panels.archievements.SetActive(true);
                GameObject.FindGameObjectWithTag("GPS").SendMessage("ShowArchiviements", 0, SendMessageOptions.DontRequireReceiver);
                break;
            case 1:
                panels.mainMenu.SetActive(false);
                panels.enciclopedia.SetActive(true);
                SetEncicBlock(1);
                break;
            case 2:
                panels.mainMenu.SetActive(false);
                panels.guardians.SetActive(true);
                GetGuardian("Pepo", 0);
                break;
            case 3:
                panels.mainMenu.SetActive(false);
                panels.towers.SetActive(true);
                SetTower("Arbalet", 0);
                break;
            case 4:
                panels.mainMenu.SetActive(false);
                panels.shop.SetActive(true);
                break;
            default:
                break;
        }
    }

    //CAMPAIGN
    void Back()
    {
        AudioManager.Play2D(tapClip);
        panels.help.SetActive(false);
        buttons.crystals.gameObject.SetActive(false);
        panels.mainMenu.SetActive(false);
        panels.loading.SetActive(true);
        iTween.CameraFadeAdd();
        iTween.CameraFadeTo(1f, 1f);
        GUILogic.levelName = string.Empty;
        Destroy(GameObject.FindGameObjectWithTag("Intro"));
        StartCoroutine(Loading("MainMenu"));
    }

    /// <summary>
    /// Mode and difficulty were already written to SV by LoadLevel, SetGameMode and SetDifficulty.
    /// This method only hides the UI and starts the load of the "Loading" scene.
    /// </summary>
    void StartLevel()
    {
        AudioManager.Play2D(tapClip);
        panels.levelSelect.SetActive(false);
        panels.mainMenu.SetActive(false);
        buttons.crystals.gameObject.SetActive(false);
        StartCoroutine(Loading("Loading"));
    }

    /// <summary>
    /// The one-second wait matches the one-second fade started just before, so the screen is
    /// covered when the scene switch begins.
    /// </summary>
    IEnumerator Loading(string levelName)
    {
        panels.loading.SetActive(true);
        iTween.CameraFadeAdd();
        iTween.CameraFadeTo(1f, 1f);
        yield return new WaitForSeconds(1f);
        AsyncOperation async = Application.LoadLevelAsync(levelName);
        yield return async;
        Debug.Log("Loading complete");
    }

    /// <summary>
    /// Fills the level-select panel from a LevelProps entry and resets the mode to campaign.
    /// Difficulty comes from the saved "Difficulty" value, except on the first play of Level11. The
    /// difficulty label is set only for values 0-2; any other value leaves the previous text.
    /// </summary>
    void LoadLevel(LevelProps props)
    {
        levelSelected = true;
        isInteractive = false;
        currentLevelName = props.name;
        currentLevelStars = props.stars;
        levelAvatar.sprite = props.avatar;
        labels.warning.gameObject.SetActive(false);
        buttons.startLevel.gameObject.SetActive(true);
        labels.levelName.text = props.title;
        labels.modeDesc.text = Localize("campaignDesc");
        SV.gameMode = GameMode.Levels;
        // While the value stored under Level11's own name is below 1, difficulty is forced to 0,
        // and SetDifficulty refuses to change it.
        if (currentLevelName == "Level11" && PlayerPrefs.GetInt(currentLevelName) < 1)
        {
            SV.difficulty = 0;
        }
        else
        {
            SV.difficulty = PlayerPrefs.GetInt("Difficulty");
        }
        panels.mainMenu.SetActive(false);
        panels.help.SetActive(false);
        panels.levelSelect.SetActive(true);
        buttons.gameMode.GetComponentInChildren<Text>().text = Localize("CAMPAIGN");

        Text textDifficulty = buttons.difficulty.GetComponentInChildren<Text>();
        switch (SV.difficulty)
        {
            case 0:
                textDifficulty.text = Localize("normal");
                break;
            case 1:
                textDifficulty.text = Localize("hard");
                break;
            case 2:
                textDifficulty.text = Localize("insane");
                break;
            default:
                break;
        }
    }



    //GUARDIANS
    void SetUpgrade()
    {
        if (currentLevel >= guardianProps.maxLevels)
        {
            return;
        }
        Debug.Log(selectedGuardianIndex);
        if (upgLevel.cost <= SV.crystals)
        {
            SV.crystals -= upgLevel.cost;
            PlayerPrefs.SetInt("Crystals", SV.crystals);
            // The new level is saved under the guardian's name in PlayerPrefs and in
            // SV.upgGuardians. GetGuardian is then re-run to redraw both rows and reload upgLevel
            // with the following level.
            currentLevel++;
            switch (selectedGuardianIndex)
            {
                case 0: //Pepo
                    PlayerPrefs.SetInt("Pepo", currentLevel);
                    SV.upgGuardians["Pepo"] = currentLevel;
                    GetGuardian("Pepo", 0);
                    break;
                case 1: //Zagi
                    PlayerPrefs.SetInt("Zagi", currentLevel);
                    SV.upgGuardians["Zagi"] = currentLevel;
                    GetGuardian("Zagi", 1);
                    break;
                case 2: //Tiko
                    PlayerPrefs.SetInt("Tiko", currentLevel);
                    SV.upgGuardians["Tiko"] = currentLevel;
                    GetGuardian("Tiko", 2);
                    break;
                case 3: //Rapu
                    PlayerPrefs.SetInt("Rapu", currentLevel);
                    SV.upgGuardians["Rapu"] = currentLevel;
                    GetGuardian("Rapu", 3);
                    break;
                default:
                    break;
            }
        }
        else
        {
            panels.guardians.SetActive(false);
            panels.shop.SetActive(true);
        }
    }

    /// <summary>
    /// Writes the localized string for key straight into the given Text.
    /// </summary>
    void Localize(Text text, string key)
    {
        text.text = I2.Loc.ScriptLocalization.Get(key, false, 0);
    }

    string Localize(string key)
    {
        return I2.Loc.ScriptLocalization.Get(key, false, 0);
    }

    /// <summary>
    /// Shows one guardian. guardian must be a key of SV.upgGuardians, and "desc" plus it is the
    /// description key. The current-level row is drawn first, then, unless maxed, the next-level
    /// row and its cost. upgLevel ends up holding the data for whichever level was drawn last.
    /// </summary>
    void GetGuardian(string guardian, int _selectedGuardianIndex)
    {
        selectedGuardianIndex = _selectedGuardianIndex;
        guardianAI = guardianScript.guardianAI[_selectedGuardianIndex];
        panels.guardianProps.GetComponent<Image>().sprite = guardianAvatars[_selectedGuardianIndex];
        labels.guardianName.text = guardian;
        labels.guardianDescription.text = Localize("desc" + guardian);
        currentLevel = SV.upgGuardians[guardian];
        labels.currentLevel.text = Localize("Level") + " " + (currentLevel + 1);

        // Each row lights floor(stat / max * barritasCount) bars and turns the rest off. Each row
        // needs at least barritasCount child Images, because the off loop runs to that count.
        upgLevel = guardianAI.GetUpgLevel(currentLevel);
        Image[] sliders = currentLevelProps.health.GetComponentsInChildren<Image>();
        length = Mathf.FloorToInt((upgLevel.health / guardianProps.maxHealth) * guardianProps.barritasCount);
        for (int i = 0; i < length; i++)
        {
            sliders[i].sprite = sprites.barritaon;
        }
        for (int i = length; i < guardianProps.barritasCount; i++)
        {
            sliders[i].sprite = sprites.barritaoff;
        }
        sliders = currentLevelProps.damage.GetComponentsInChildren<Image>();
        // Damage is the sum of damages[0] and damages[2]. Max(length, 1) keeps one lit bar for
        // weak guardians. Example: sum 4, maxDamage 100, barritasCount 10 gives floor(0.4) = 0
        // bars, raised to 1.
        float _damages = upgLevel.damages[0] + upgLevel.damages[2];
        length = Mathf.FloorToInt((_damages / guardianProps.maxDamage) * guardianProps.barritasCount);
        length = Mathf.Max(length, 1);
        for (int i = 0; i < length; i++)
        {
            sliders[i].sprite = sprites.barritaon;
        }
        for (int i = length; i < guardianProps.barritasCount; i++)
        {
            sliders[i].sprite = sprites.barritaoff;
        }
        sliders = currentLevelProps.speed.GetComponentsInChildren<Image>();
        length = Mathf.FloorToInt((upgLevel.speed / guardianProps.maxSpeed) * guardianProps.barritasCount);
        for (int i = 0; i < length; i++)
        {
            sliders[i].sprite = sprites.barritaon;
        }
        for (int i = length; i < guardianProps.barritasCount; i++)
        {
            sliders[i].sprite = sprites.barritaoff;
        }
        sliders = currentLevelProps.mana.GetComponentsInChildren<Image>();
        // The mana row is driven by upgLevel.price.
        length = Mathf.FloorToInt((upgLevel.price / guardianProps.maxMana) * guardianProps.barritasCount);
        for (int i = 0; i < length; i++)
        {
            sliders[i].sprite = sprites.barritaon;
        }
        for (int i = length; i < guardianProps.barritasCount; i++)
        {
            sliders[i].sprite = sprites.barritaoff;
        }
        sliders = currentLevelProps.special.GetComponentsInChildren<Image>();
        // The special row uses damages[1] and is lit only when isMassiveShot is set. Otherwise
        // every bar is off.
        if (upgLevel.isMassiveShot)
        {
            length = Mathf.FloorToInt((upgLevel.damages[1] / guardianProps.maxSpecial) * guardianProps.barritasCount);
            for (int i = 0; i < length; i++)
            {
                 sliders[i].sprite = sprites.barritaon;
            }
            for (int i = length; i < guardianProps.barritasCount; i++)
            {
                sliders[i].sprite = sprites.barritaoff;
            }
        }
        else
        {
            for (int i = 0; i < guardianProps.barritasCount; i++)
            {
                sliders[i].sprite = sprites.barritaoff;
            }
        }
        // At max level, the next-level panel and the upgrade button are hidden and the maxLevel
        // panel is shown. SetUpgrade's own level check also stops a purchase.
        if (currentLevel >= guardianProps.maxLevels)
        {
            panels.guardianNextLevel.SetActive(false);
            panels.maxLevel.SetActive(true);
            buttons.guardianUpgrade.gameObject.SetActive(false);
            return;
        }
        panels.guardianNextLevel.SetActive(true);
        panels.maxLevel.SetActive(false);
        buttons.guardianUpgrade.gameObject.SetActive(true);
        // upgLevel is replaced with the next level here, and that is the cost SetUpgrade will
        // charge.
        upgLevel = guardianAI.GetUpgLevel(currentLevel + 1); 
        labels.guardianUpgradeCost.text = string.Empty + upgLevel.cost;

        sliders = nextLevelProps.health.GetComponentsInChildren<Image>();
        length = Mathf.FloorToInt((upgLevel.health / guardianProps.maxHealth) * guardianProps.barritasCount);
        for (int i = 0; i < length; i++)
        {
            sliders[i].sprite = sprites.barritaon;
        }
        for (int i = length; i < guardianProps.barritasCount; i++)
        {
            sliders[i].sprite = sprites.barritaoff;
        }
        sliders = nextLevelProps.damage.GetComponentsInChildren<Image>();
        _damages = upgLevel.damages[0] + upgLevel.damages[2];
        length = Mathf.FloorToInt((_damages / guardianProps.maxDamage) * guardianProps.barritasCount);
        length = Mathf.Max(length, 1);
        for (int i = 0; i < length; i++)
        {
            sliders[i].sprite = sprites.barritaon;
        }
        for (int i = length; i < guardianProps.barritasCount; i++)
        {
            sliders[i].sprite = sprites.barritaoff;
        }
        sliders = nextLevelProps.speed.GetComponentsInChildren<Image>();
        length = Mathf.FloorToInt((upgLevel.speed / guardianProps.maxSpeed) * guardianProps.barritasCount);
        for (int i = 0; i < length; i++)
        {
            sliders[i].sprite = sprites.barritaon;
        }
        for (int i = length; i < guardianProps.barritasCount; i++)
        {
            sliders[i].sprite = sprites.barritaoff;
        }
        sliders = nextLevelProps.mana.GetComponentsInChildren<Image>();
        length = Mathf.FloorToInt((upgLevel.price / guardianProps.maxMana) * guardianProps.barritasCount);
        for (int i = 0; i < length; i++)
        {
            sliders[i].sprite = sprites.barritaon;
        }
        for (int i = length; i < guardianProps.barritasCount; i++)
        {
            sliders[i].sprite = sprites.barritaoff;
        }
        sliders = nextLevelProps.special.GetComponentsInChildren<Image>();
        if (upgLevel.isMassiveShot)
        {
            length = Mathf.FloorToInt((upgLevel.damages[1] / guardianProps.maxSpecial) * guardianProps.barritasCount);
            for (int i = 0; i < length; i++)
            {
                sliders[i].sprite = sprites.barritaon;
            }
            for (int i = length; i < guardianProps.barritasCount; i++)
            {
                sliders[i].sprite = sprites.barritaoff;
            }
        }
        else
        {
            for (int i = 0; i < guardianProps.barritasCount; i++)
            {
                sliders[i].sprite = sprites.barritaoff;
            }
        }
    }



    //TOWERS
    void SetTower(string tower, int _selectedTowerIndex)
    {
        selectedTowerIndex = _selectedTowerIndex;
        
        towerProps.title.text = Localize(tower);
        towerProps.description.text = Localize("tower.desc." + _selectedTowerIndex);
        towerProps.levelDesc.text = string.Empty;
        towerProps.avatar.sprite = towerAvatars[selectedTowerIndex];
        currentTowerLevel = SV.upgTowers[tower];

        // Hidden first; SetTowerUpgradeLevel shows it again only if the highlighted step is
        // purchasable.
        buttons.towerUpgrade.gameObject.SetActive(false);

        // Index 4 swaps in the seven-step properties panel instead of the six-step tower panel.
        if (selectedTowerIndex == 4)
        {
            //PROPERTIES
            panels.upgradeLevels.SetActive(false);
            panels.upgradeProps.SetActive(true);
            if (currentTowerLevel == 0)
            {
                upgradeLevels.gold.GetComponent<Image>().sprite = sprites.agold;
            }
            else if (currentTowerLevel > 0)
            {
                upgradeLevels.gold.GetComponent<Image>().sprite = sprites.gold;
            }
            else
            {
                upgradeLevels.gold.GetComponent<Image>().sprite = sprites.igold;
            }
            if (currentTowerLevel == 1)
            {
                upgradeLevels.mana.GetComponent<Image>().sprite = sprites.amana;
            }
            else if (currentTowerLevel > 1)
            {
                upgradeLevels.mana.GetComponent<Image>().sprite = sprites.mana;
            }
            else
            {
                upgradeLevels.mana.GetComponent<Image>().sprite = sprites.imana;
            }
            if (currentTowerLevel == 2)
            {
                upgradeLevels.manaSpeed.GetComponent<Image>().sprite = sprites.amanaSpeed;
            }
            else if (currentTowerLevel > 2)
            {
                upgradeLevels.manaSpeed.GetComponent<Image>().sprite = sprites.manaSpeed;
            }
            else
            {
                upgradeLevels.manaSpeed.GetComponent<Image>().sprite = sprites.imanaSpeed;
            }
            if (currentTowerLevel == 3)
            {
                upgradeLevels.health.GetComponent<Image>().sprite = sprites.ahealth;
            }
            else if (currentTowerLevel > 3)
            {
                upgradeLevels.health.GetComponent<Image>().sprite = sprites.health;
            }
            else
            {
                upgradeLevels.health.GetComponent<Image>().sprite = sprites.ihealth;
            }
            if (currentTowerLevel == 4)
            {
                upgradeLevels.crystals.GetComponent<Image>().sprite = sprites.acrystals;
            }
            else if (currentTowerLevel > 4)
            {
                upgradeLevels.crystals.GetComponent<Image>().sprite = sprites.crystals;
            }
            else
            {
                upgradeLevels.crystals.GetComponent<Image>().sprite = sprites.icrystals;
            }
            if (currentTowerLevel == 5)
            {
                upgradeLevels.coins.GetComponent<Image>().sprite = sprites.acoins;
            }
            else if (currentTowerLevel > 5)
            {
                upgradeLevels.coins.GetComponent<Image>().sprite = sprites.coins;
            }
            else
            {
                upgradeLevels.coins.GetComponent<Image>().sprite = sprites.icoins;
            }
            if (currentTowerLevel == 6)
            {
                upgradeLevels.totalMana.GetComponent<Image>().sprite = sprites.atotalMana;
            }
            else if (currentTowerLevel > 6)
            {
                upgradeLevels.totalMana.GetComponent<Image>().sprite = sprites.totalMana;
            }
            else
            {
                upgradeLevels.totalMana.GetComponent<Image>().sprite = sprites.itotalMana;
            }
        }
        else
        {
            //NORMAL TOWER
            panels.upgradeLevels.SetActive(true);
            panels.upgradeProps.SetActive(false);
            if (currentTowerLevel == 0)
            {
                upgradeLevels.damage.GetComponent<Image>().sprite = sprites.adamage; 
            }
            else if (currentTowerLevel > 0)
            {
                upgradeLevels.damage.GetComponent<Image>().sprite = sprites.damage;
            }
            else
            {
                upgradeLevels.damage.GetComponent<Image>().sprite = sprites.idamage;
            }
            if (currentTowerLevel == 1)
            {
                upgradeLevels.range.GetComponent<Image>().sprite = sprites.arange;
            }
            else if (currentTowerLevel > 1)
            {
                upgradeLevels.range.GetComponent<Image>().sprite = sprites.range;
            }
            else
            {
                upgradeLevels.range.GetComponent<Image>().sprite = sprites.irange;
            }
            if (currentTowerLevel == 2)
            {
                upgradeLevels.costs.GetComponent<Image>().sprite = sprites.acosts;
            }
            else if (currentTowerLevel > 2)
            {
                upgradeLevels.costs.GetComponent<Image>().sprite = sprites.costs;
            }
            else
            {
                upgradeLevels.costs.GetComponent<Image>().sprite = sprites.icosts;
            }
            if (currentTowerLevel == 3)
            {
                upgradeLevels.time.GetComponent<Image>().sprite = sprites.atime;
            }
            else if (currentTowerLevel > 3)
            {
                upgradeLevels.time.GetComponent<Image>().sprite = sprites.time;
            }
            else
            {
                upgradeLevels.time.GetComponent<Image>().sprite = sprites.itime;
            }
            if (currentTowerLevel == 4)
            {
                upgradeLevels.sold.GetComponent<Image>().sprite = sprites.asold;
            }
            else if (currentTowerLevel > 4)
            {
                upgradeLevels.sold.GetComponent<Image>().sprite = sprites.sold;
            }
            else
            {
                upgradeLevels.sold.GetComponent<Image>().sprite = sprites.isold;
            }
            if (currentTowerLevel == 5)
            {
                upgradeLevels.extra.GetComponent<Image>().sprite = sprites.aextra;
            }
            else if (currentTowerLevel > 5)
            {
                upgradeLevels.extra.GetComponent<Image>().sprite = sprites.extra;
            }
            else
            {
                upgradeLevels.extra.GetComponent<Image>().sprite = sprites.iextra;
            }
        }
        // When every step is bought, the level (6 for a tower, 7 for properties) has no case in
        // SetTowerUpgradeLevel. The default then highlights the first button, which carries its
        // plain sprite.
        SetTowerUpgradeLevel(currentTowerLevel);
    }

    /// <summary>
    /// Highlights one step and shows its description. Every button is reset to scale 1 first, so
    /// only the chosen one stays enlarged to 1.1. The cost label and the upgrade button appear only
    /// if the chosen button's sprite name contains "active". Otherwise clicking a step just shows
    /// its description and hides the upgrade button.
    /// </summary>
    void SetTowerUpgradeLevel(int levelIndex)
    {
        Button selectedButton = null;
        upgradeLevels.damage.transform.localScale = Vector3.one;
        upgradeLevels.range.transform.localScale = Vector3.one;
        upgradeLevels.costs.transform.localScale = Vector3.one;
        upgradeLevels.time.transform.localScale = Vector3.one;
        upgradeLevels.sold.transform.localScale = Vector3.one;
        upgradeLevels.extra.transform.localScale = Vector3.one;

        upgradeLevels.gold.transform.localScale = Vector3.one;
        upgradeLevels.mana.transform.localScale = Vector3.one;
        upgradeLevels.manaSpeed.transform.localScale = Vector3.one;
        upgradeLevels.health.transform.localScale = Vector3.one;
        upgradeLevels.crystals.transform.localScale = Vector3.one;
        upgradeLevels.coins.transform.localScale = Vector3.one;
        upgradeLevels.totalMana.transform.localScale = Vector3.one;
        if (selectedTowerIndex == 4)
        {
            //PROPERTIES
            Localize(towerProps.levelDesc, "props.update.desc." + levelIndex);
            switch (levelIndex)
            {
                case 0:
                    selectedButton = upgradeLevels.gold;
                    break;
                case 1:
                    selectedButton = upgradeLevels.mana;
                    break;
                case 2:
                    selectedButton = upgradeLevels.manaSpeed;
                    break;
                case 3:
                    selectedButton = upgradeLevels.health;
                    break;
                case 4:
                    selectedButton = upgradeLevels.crystals;
                    break;
                case 5:
                    selectedButton = upgradeLevels.coins;
                    break;
                case 6:
                    selectedButton = upgradeLevels.totalMana;
                    break;
                default:
                    selectedButton = upgradeLevels.gold;
                    break;
            }
        }
        else
        {
            //TOWER
            Localize(towerProps.levelDesc, "tower.update.desc." + levelIndex);
            switch (levelIndex)
            {
                case 0:
                    selectedButton = upgradeLevels.damage;
                    break;
                case 1:
                    selectedButton = upgradeLevels.range;
                    break;
                case 2:
                    selectedButton = upgradeLevels.costs;
                    break;
                case 3:
                    selectedButton = upgradeLevels.time;
                    break;
                case 4:
                    selectedButton = upgradeLevels.sold;
                    break;
                case 5:
                    selectedButton = upgradeLevels.extra;
                    break;
                default:
                    selectedButton = upgradeLevels.damage;
                    break;
            }
        }
        selectedButton.transform.localScale = new Vector3(1.1f, 1.1f, 0);
        // The cost comes from the selected tower's list at levelIndex, and it is written as text
        // that UpgradeTower later parses back.
        if (selectedButton.GetComponent<Image>().sprite.name.Contains("active"))
        {
            switch (selectedTowerIndex)
            {
                case 0:
                    towerProps.cost.text = string.Empty + costs.arbalet[levelIndex];
                    break;
                case 1:
                    towerProps.cost.text = string.Empty + costs.thunder[levelIndex];
                    break;
                case 2:
                    towerProps.cost.text = string.Empty + costs.catapult[levelIndex];
                    break;
                case 3:
                    towerProps.cost.text = string.Empty + costs.cannon[levelIndex];
                    break;
                case 4:
                    towerProps.cost.text = string.Empty + costs.properties[levelIndex];
                    break;
                default:
                    break;
            }
            buttons.towerUpgrade.gameObject.SetActive(true);
        }
        else
        {
            buttons.towerUpgrade.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Buys a tower step. The price is read back from the cost label written by
    /// SetTowerUpgradeLevel; TryParse leaves 0 when the text is not a number. Without enough
    /// crystals it swaps the tower panel for the shop.
    /// </summary>
    void UpgradeTower()
    {
        int cost = 0;
        int.TryParse(towerProps.cost.text, out cost);
        if (cost <= SV.crystals)
        {
            SV.crystals -= cost;
            PlayerPrefs.SetInt("Crystals", SV.crystals);
            // Moves on by one step and saves it under the tower's name in both SV.upgTowers and
            // PlayerPrefs. SetTower then redraws the sprites and highlights the new next step.
            currentTowerLevel ++;
            switch (selectedTowerIndex)
            {
                case 0: //Arbalet
                    SV.upgTowers["Arbalet"] = currentTowerLevel;
                    PlayerPrefs.SetInt("Arbalet", currentTowerLevel);
                    SetTower("Arbalet", 0);
                    break;
                case 1: //Thunder
                    SV.upgTowers["Thunder"] = currentTowerLevel;
                    PlayerPrefs.SetInt("Thunder", currentTowerLevel);
                    SetTower("Thunder", 1);
                    break;
                case 2: //Catapult
                    SV.upgTowers["Catapult"] = currentTowerLevel;
                    PlayerPrefs.SetInt("Catapult", currentTowerLevel);
                    SetTower("Catapult", 2);
                    break;
                case 3: //Cannon
                    SV.upgTowers["Cannon"] = currentTowerLevel;
                    PlayerPrefs.SetInt("Cannon", currentTowerLevel);
                    SetTower("Cannon", 3);
                    break;
                case 4: //Properties
                    SV.upgTowers["Props"] = currentTowerLevel;
                    PlayerPrefs.SetInt("Props", currentTowerLevel);
                    SetTower("Props", 4);
                    break;
                default:
                    break;
            }
        }
        else
        {
            panels.towers.SetActive(false);
            panels.shop.SetActive(true);
        }
    }


    /// <summary>
    /// Cycles 0 normal, 1 hard, 2 insane, then back to 0, and saves the result under "Difficulty".
    /// It is locked during the first play of Level11, matching LoadLevel. A value outside 0-2 is
    /// left as is but still saved.
    /// </summary>
    void SetDifficulty(GameObject button)
    {
        if (currentLevelName == "Level11" && PlayerPrefs.GetInt(currentLevelName) < 1)
        {
            return;
        }
        AudioManager.Play2D(tapClip);
        Text t = button.GetComponentInChildren<Text>();
        switch (SV.difficulty)
        {
            case 0:
                t.text = Localize("hard");
                SV.difficulty = 1;
                break;
            case 1:
                t.text = Localize("insane");
                SV.difficulty = 2;
                break;
            case 2:
                t.text = Localize("normal");
                SV.difficulty = 0;
                break;
            default:
                break;
        }
        PlayerPrefs.SetInt("Difficulty", SV.difficulty);
    }

    /// <summary>
    /// Toggles between campaign and survival. Survival needs 3 stars on the selected level: with
    /// fewer, the start button is hidden and the warning shown. Switching back to campaign always
    /// restores the start button and hides the warning.
    /// </summary>
    void SetGameMode(GameObject button)
    {
        AudioManager.Play2D(tapClip);
        Text text = button.GetComponentInChildren<Text>();
        if (SV.gameMode == GameMode.Levels)
        {
            //GAME PLAY
            text.text = Localize("GUARDIAN");
            labels.modeDesc.text = Localize("guardianDesc");
            if (currentLevelStars < 3)
            {
                buttons.startLevel.gameObject.SetActive(false);
                labels.warning.gameObject.SetActive(true);
            }
            SV.gameMode = GameMode.Survival;
        }
        else
        {
            text.text = Localize("CAMPAIGN");
            labels.modeDesc.text = Localize("campaignDesc");
            buttons.startLevel.gameObject.SetActive(true);
            labels.warning.gameObject.SetActive(false);
            SV.gameMode = GameMode.Levels;
        }
    }

    /// <summary>
    /// Page 1 shows entry 0 and page 2 shows entry 20 from the encyclopedia lists. The tab of the
    /// open page is shrunk to 0.9.
    /// </summary>
    void SetEncicBlock(int page)
    {
        if (page == 1)
        {
            SetEnemy(encyclopediaButtons[0], 0);
            buttons.encycPage1.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            buttons.encycPage2.transform.localScale = Vector3.one;
            enciclopediaBlocks.block1.SetActive(true);
            enciclopediaBlocks.block2.SetActive(false);
        }
        else
        {
            SetEnemy(encyclopediaButtons[20], 20);
            buttons.encycPage1.transform.localScale = Vector3.one;
            buttons.encycPage2.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            enciclopediaBlocks.block1.SetActive(false);
            enciclopediaBlocks.block2.SetActive(true);
        }
    }

    /// <summary>
    /// Fills the encyclopedia detail view. The button's name is the title and, with ".desc"
    /// appended, the description key. Ratings come from threshold bands on the prefab's Properties
    /// and TweenMove values. Gold shows pointsToEarn[0], and life shows damageToDeal.
    /// </summary>
    void SetEnemy(Button button, int index)
    {
        Debug.Log("Enciclopedia: " + button.name + " " + index);
        Properties props = encyclopediaReff[index].GetComponent<Properties>();
        TweenMove move = encyclopediaReff[index].GetComponent<TweenMove>();
        enciclopediaProps.avatar.sprite = button.GetComponent<Image>().sprite;
        enciclopediaProps.title.text = button.name;
        Localize(enciclopediaProps.desc, button.name + ".desc");
        // Bands run from the top down. 11 and up is Higher, 7 up to 11 High, 5 up to 7 Moderate, 3
        // up to 5 Average. Values above 0 but below 3, such as 2, fall through to Low.
        if (props.damage >= 11)
        {
            Localize(enemyProps.damage, "Higher");
        }
        else if (props.damage >= 7)
        {
            Localize(enemyProps.damage, "High");
        }
        else if (props.damage >= 5)
        {
            Localize(enemyProps.damage, "Moderate");
        }
        else if (props.damage >= 3)
        {
            Localize(enemyProps.damage, "Average");
        }
        else if (props.damage == 0)
        {
            if (props.bomber.enabled)
            {
                Localize(enemyProps.damage, "Higher");
            }
            else
            {
                Localize(enemyProps.damage, "None");
            }
        }
        else
        {
            Localize(enemyProps.damage, "Low");
        }
        // 3.5 and up is Fast, 2.5 up to 3.5 Average, anything lower Slow. For example, 3.0 is
        // Average.
        if (move.speed >= 3.5f)
        {
            Localize(enemyProps.speed, "Fast");
        }
        else if (move.speed >= 2.5f)
        {
            Localize(enemyProps.speed, "Average");
        }
        else
        {
            Localize(enemyProps.speed, "Slow");
        }
        // 300 and up is Heavy, then Robust from 100, Strong from 50, Moderate from 20, Average
        // from 12, Weak below. For example, 60 is Strong.
        if (props.health >= 300)
        {
            Localize(enemyProps.health, "Heavy");
        }
        else if (props.health >= 100)
        {
            Localize(enemyProps.health, "Robust");
        }
        else if (props.health >= 50)
        {
            Localize(enemyProps.health, "Strong");
        }
        else if (props.health >= 20)
        {
            Localize(enemyProps.health, "Moderate");
        }
        else if (props.health >= 12)
        {
            Localize(enemyProps.health, "Average");
        }
        else
        {
            Localize(enemyProps.health, "Weak");
        }
        enemyProps.gold.text = string.Empty + props.pointsToEarn[0];
        enemyProps.life.text = string.Empty + props.damageToDeal;
        // Armor comes from the TweenMove flag and drives both the shield sprite and the label.
        if (move.armor)
        {
            enemyProps.armorIcon.sprite = sprites.shieldon;
            Localize(enemyProps.armor, "Active");
        }
        else
        {
            enemyProps.armorIcon.sprite = sprites.shieldoff;
            Localize(enemyProps.armor, "None");
        }
    }
}
