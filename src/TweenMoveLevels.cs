using UnityEngine;
using System.Collections.Generic;

// The level map: its levels are its children
public class TweenMoveLevels : MonoBehaviour {
	// Each level's saved stars by name, -1 for a level never won
	public static Dictionary<string, int> stLevelProgress = new Dictionary<string, int>();
	public GuardianUpgrade upgrade;

	void Awake() {
		stLevelProgress.Clear();
		foreach (LevelProps level in GetComponentsInChildren<LevelProps>()) {
			// GetInt gives 0 for a level never won; a won level has at least one star
			level.stars = PlayerPrefs.GetInt(level.name);
			stLevelProgress[level.name] = level.stars > 0 ? level.stars : -1;
		}
	}

	void Update() {
		if (Input.GetMouseButtonDown(0) && !GuardianUpgrade.panelOpened && !GuardianUpgrade.levelSelected) {
			RaycastHit hit;
			// The levels lie on the Default layer
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 200f, 1)) {
				LevelProps level = hit.transform.GetComponent<LevelProps>();
				// While the help shows only the first level can be chosen
				if (level && (GuardianUpgrade.isInteractive || level.name == "Level11")) {
					upgrade.SendMessage("LoadLevel", level);
				}
			}
		}
	}
}
