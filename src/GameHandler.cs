using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameHandler : MonoBehaviour {
	// The level's state
	public static float resources;
	public static float mana;
	public static int lives;
	public static int wave;
	public static int enemiesAlive;
	public static int towerBuild;
	public static int towerSold;
	public static int guardianCreate;
	public static int guardianDied;
	public static bool gameWon;
	public static bool gameLost;
	public static int stars;
	// The crystals a star is worth
	public static int crystals;
	public static PropFactors upgFactor = new PropFactors();

	// What the property slots bought multiply
	[System.Serializable]
	public class PropFactors {
		public float gold = 1;
		public float mana = 1;
		public float manaSpeed = 1;
		public float health = 1;
		public float crystals = 1;
		public float coins = 1;
		public float totalMana = 1;
	}

	[System.Serializable]
	public class Wave {
		public string enemy;
		public int count;
		// Seconds between two enemies
		public float delay;
	}

	// The level's values
	public float startGold;
	public float startMana;
	public int startLives;
	// Mana a second, and its cap
	public float manaSpeed;
	public float totalMana;
	public int crystalReward;
	// Seconds between a wave's end and the next
	public float waveDelay;
	public List<Wave> waves;
	// A set for each number of property slots bought
	public List<PropFactors> factors;

	public List<GameObject> enemyPrefabs;
	// Its children are the waypoints
	public Transform path;
	public Button startBattle;
	public Text goldLabel;
	public Text manaLabel;
	public Text livesLabel;
	public Text waveLabel;
	public AudioClip music;

	int maxLives;

	void Start () {
		upgFactor = factors[SV.upgTowers["Props"]];
		resources = startGold * upgFactor.gold;
		mana = startMana * upgFactor.mana;
		maxLives = lives = Mathf.RoundToInt(startLives * upgFactor.health);
		crystals = crystalReward;
		wave = 0;
		enemiesAlive = 0;
		gameWon = false;
		gameLost = false;
		PoolManager.Props.Clear();
		AudioManager.Play(music);

		startBattle.onClick.AddListener(delegate {
			startBattle.gameObject.SetActive(false);
			StartCoroutine(Waves());
		});
	}

	void Update () {
		mana = Mathf.Min(mana + manaSpeed * upgFactor.manaSpeed * Time.deltaTime, totalMana * upgFactor.totalMana);
		// The stars by the lives left
		if (SV.showExit) {
			// the level is over: the stars the victory screen set stand
		} else if (lives >= maxLives) {
			stars = 3;
		} else if (lives * 2 >= maxLives) {
			stars = 2;
		} else {
			stars = 1;
		}
		if (lives <= 0 && !gameWon) {
			gameLost = true;
		}
		goldLabel.text = "" + Mathf.Round(resources);
		manaLabel.text = "" + Mathf.FloorToInt(mana);
		livesLabel.text = "" + Mathf.Max(lives, 0);
		waveLabel.text = wave + "/" + waves.Count;
	}

	IEnumerator Waves () {
		foreach (Wave w in waves) {
			wave++;
			GameObject prefab = enemyPrefabs.Find(x => x.name == w.enemy);
			for (int i = 0; i < w.count; i++) {
				GameObject enemy = PoolManager.Pools["Enemies"].Spawn(prefab, path.GetChild(0).position, Quaternion.identity);
				enemiesAlive++;
				enemy.GetComponent<TweenMove>().StartMove(path);
				yield return new WaitForSeconds(w.delay);
			}
			// The next wave comes once this one is gone
			while (enemiesAlive > 0) {
				yield return null;
			}
			if (lives <= 0) {
				yield break;
			}
			yield return new WaitForSeconds(waveDelay);
		}
		gameWon = true;
	}
}
