using UnityEngine;

// The object tagged GPS: Play Games sign-in and the achievements
public class GPSManager : MonoBehaviour {
	void Start() {
		Prime31.PlayGameServices.authenticate();
	}

	void ShowArchiviements(int index) {
		Prime31.PlayGameServices.showAchievements();
	}
}
