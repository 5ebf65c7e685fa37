using UnityEngine;
using System.Collections.Generic;

public class TowerManager : MonoBehaviour {
	public List<GameObject> towerPrefabs;
	public List<string> towerNames;
	// Percent of a level's cost lost on selling
	public float sellLoss;
	[HideInInspector]
	public List<Upgrade> towerUpgrade = new List<Upgrade>();

	void Awake () {
		// Each tower's levels, read from its prefab
		foreach (GameObject prefab in towerPrefabs) {
			towerUpgrade.Add(prefab.GetComponentInChildren<Upgrade>());
		}
	}
}
