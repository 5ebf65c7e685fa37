using UnityEngine;
using System.Collections.Generic;

public class GuardianManager : MonoBehaviour {
	public List<GameObject> guardianPrefabs;
	public List<string> guardianNames;
	[HideInInspector]
	public List<GuardianAI> guardianAI = new List<GuardianAI>();

	void Awake () {
		foreach (GameObject prefab in guardianPrefabs) {
			GuardianAI guardian = prefab.GetComponent<GuardianAI>();
			// At the level bought for it, before one is placed
			guardian.SetUpgLevel();
			guardianAI.Add(guardian);
		}
	}
}
