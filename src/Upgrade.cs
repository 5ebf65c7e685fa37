using UnityEngine;
using System.Collections.Generic;

public class Upgrade : MonoBehaviour {
	public List<UpgOptions> options;
	// A set for each number of tower slots bought
	public List<Factors> factors;
	[HideInInspector]
	public int curLvl;

	[System.Serializable]
	public class Factors {
		public float damage = 1;
		public float range = 1;
		public float costs = 1;
		public float time = 1;
		public float sell = 1;
	}

	public void LVLchange () {
		curLvl++;
	}

	public void SetUpgFactors (string towerName) {
		Factors f = factors[SV.upgTowers[towerName]];
		for (int lvl = 0; lvl < options.Count; lvl++) {
			UpgOptions o = options[lvl];
			o.damage *= f.damage;
			o.radius *= f.range;
			o.shootDelay *= f.time;
			// The build is paid at the prefab's price (GUILogic.BuyTower), so the costs factor is for the upgrades
			for (int i = 0; lvl > 0 && i < o.cost.Length; i++) {
				o.cost[i] *= f.costs;
			}
		}
	}
}
