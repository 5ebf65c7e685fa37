/*
 * Holds game-wide static state: mode, difficulty, selection and panel flags, saved upgrade levels,
 * the crystal count, and physics layer indices and bit masks. Awake loads guardian and tower
 * upgrade levels from PlayerPrefs only when the dictionaries are empty, so a later SV instance
 * keeps the existing entries. It then reads crystals and music, clears selection flags via Reset
 * and fills the layer fields via SetMasks. Other code reads these statics directly, so layers and
 * masks hold their real values only after an SV has woken or SetMasks has been called.
 */
using UnityEngine;
using System.Collections.Generic;

public class SV : MonoBehaviour 
{ 
	public static int gameMode = GameMode.Levels;
	public static int difficulty = 0;
	
	public static int defaultMask;
	public static int gridLayer;
	public static int gridMask;
	public static int towerLayer;
	public static int towerMask;
	public static int worldLayer;
	public static int worldMask;
	public static int enemyMask;
	public static int enemyLayer;
	public static int playerLayer;
	public static int guardianLayer;
	public static int guardianMask;
	public static int guardianBodyLayer;
	public static int guardianBodyMask;
	public static int uiLayer;
	public static int uiMask;

	public static GameObject selection;
	public static bool showUpgrade = false;
	public static bool showExit = false;
	public static bool gameStart = false;
	
	public static List<Transform> enemyInAttack = new List<Transform>();
	public static Dictionary<string, int> upgGuardians = new Dictionary<string, int>();
	public static Dictionary<string, int> upgTowers = new Dictionary<string, int>();
	
	public static int crystals = 0;
	public static float timeScale = 1f;
	public static bool loadedBanner = false;
	public static int music = 0;
	public static string language = string.Empty;

	void Awake()
	{
		// Currently purchased guardians and their level upgrade
		if(upgGuardians.Count == 0)
		{
			// Keys with no saved value read as 0, the GetInt default.
			upgGuardians.Add("Pepo", PlayerPrefs.GetInt("Pepo"));
			upgGuardians.Add("Zagi", PlayerPrefs.GetInt("Zagi"));
			upgGuardians.Add("Tiko", PlayerPrefs.GetInt("Tiko"));
			upgGuardians.Add("Rapu", PlayerPrefs.GetInt("Rapu"));
		}
		
		// Currently purchased towers and their level upgrade
		if(upgTowers.Count == 0)
		{
			upgTowers.Add("Arbalet", PlayerPrefs.GetInt("Arbalet"));
			upgTowers.Add("Thunder", PlayerPrefs.GetInt("Thunder"));
			upgTowers.Add("Catapult", PlayerPrefs.GetInt("Catapult"));
			upgTowers.Add("Cannon", PlayerPrefs.GetInt("Cannon"));
			upgTowers.Add("Props", PlayerPrefs.GetInt("Props"));
		}
		
		// Number of rubies
		crystals = PlayerPrefs.GetInt("Crystals");
		
		music = PlayerPrefs.GetInt("Music");
		
		// Reset only clears selection and panel flags, leaving gameStart, mode, difficulty and
		// upgrades untouched.
		Reset();
		SetMasks();
	}
		
	// Function sets the default masks for collisions
	public static void SetMasks()
	{
		enemyLayer = LayerMask.NameToLayer("Enemies");
		towerLayer = LayerMask.NameToLayer("Tower");
		worldLayer = LayerMask.NameToLayer("WorldLimit");
		uiLayer = LayerMask.NameToLayer("2DGUI");
		playerLayer = LayerMask.NameToLayer("Player");
		gridLayer = LayerMask.NameToLayer("Grid");
		guardianLayer = LayerMask.NameToLayer("Guardian");
		guardianBodyLayer = LayerMask.NameToLayer("GuardianBody");
			
		gridMask = 1 << LayerMask.NameToLayer("Grid");
		towerMask = 1 << LayerMask.NameToLayer("Tower");
		worldMask = 1 << LayerMask.NameToLayer("WorldLimit");
		enemyMask = 1 << LayerMask.NameToLayer("Enemies");
		guardianMask = 1 << LayerMask.NameToLayer("Guardian");
		guardianBodyMask = 1 << LayerMask.NameToLayer("GuardianBody");
		uiMask = 1 << LayerMask.NameToLayer("2DGUI");
		
		// The Default and Ignore Raycast bits are combined and then inverted, so defaultMask
		// selects every layer except those two; with Default at 0 and Ignore Raycast at 2 that is
		// 0b101, inverted to all bits but 0 and 2.
		defaultMask = 1<< LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Ignore Raycast");
			
		defaultMask = ~defaultMask;
		
		// Show an error if we could not find any of the layers, we need these layers
		if(enemyLayer == -1)
			Debug.LogError("Important: Please read the README file before playing the game!");
	}
	
	// Function resets the game state
	public static void Reset()
	{
		selection = null;
		showUpgrade = false;
		showExit = false;
	}
}
