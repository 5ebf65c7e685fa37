/*
 * Walks an enemy through a path's children in order at speed units per second. Properties pauses
 * and resumes the walk through tween.isPaused, and passing the last child costs the player the
 * enemy's damageToDeal lives and despawns it.
 */
using UnityEngine;

public class TweenMove : MonoBehaviour {
	public float speed;
	public bool armor;
	public GameObject rangeInd;
	// The running walk along the path, null when none
	[HideInInspector]
	public Tween tween;

	public class Tween {
		public bool isPaused;
		// The waypoint it walks to
		public int point;
	}

	Transform path;

	public void StartMove (Transform path) {
		this.path = path;
		transform.position = path.GetChild(0).position;
		// point starts at 0, the child it already stands on, so the first frame only moves it on
		// to 1.
		tween = new Tween();
	}

	void Update () {
		if (tween == null || tween.isPaused) {
			return;
		}
		Vector3 next = path.GetChild(tween.point).position;
		Vector3 dir = next - transform.position;
		float step = speed * Time.deltaTime;
		if (dir.magnitude > step) {
			transform.position += dir.normalized * step;
			transform.rotation = Quaternion.LookRotation(dir);
			return;
		}
		transform.position = next;
		tween.point++;
		if (tween.point < path.childCount) {
			return;
		}
		// The path's end: it costs lives
		tween = null;
		GameHandler.lives -= GetComponent<Properties>().damageToDeal;
		GameHandler.enemiesAlive--;
		PoolManager.Pools["Enemies"].Despawn(gameObject);
	}
}
