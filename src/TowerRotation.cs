using UnityEngine;

public class TowerRotation : MonoBehaviour {
	public TowerBase towerBase;

	void Update () {
		// The turret turns to the tower's target
		if (!towerBase.target) {
			return;
		}
		Vector3 dir = towerBase.target.position - transform.position;
		dir.y = 0;
		if (dir != Vector3.zero) {
			transform.rotation = Quaternion.LookRotation(dir);
		}
	}
}
