using UnityEngine;

public class Projectile : MonoBehaviour {
	public float speed;
	// Reach of a massive shot's blast
	public float radius;
	[HideInInspector]
	public float damage;
	[HideInInspector]
	public int objectId;
	[HideInInspector]
	public Transform target;
	[HideInInspector]
	public Vector3 endPos;

	void Update () {
		// A target gone before the shot lands
		if (target && !target.gameObject.activeSelf) {
			PoolManager.Pools["Projectiles"].Despawn(gameObject);
			return;
		}
		// A shot flies to its target, a massive one to its end point
		Vector3 goal = target ? target.position : endPos;
		Vector3 dir = goal - transform.position;
		float step = speed * Time.deltaTime;
		if (dir.magnitude > step) {
			transform.position += dir.normalized * step;
			return;
		}
		if (target) {
			PoolManager.Props[target.name].Hit(damage);
		} else {
			foreach (Properties enemy in PoolManager.Props.Values) {
				if (enemy.gameObject.activeSelf && Vector3.Distance(enemy.transform.position, endPos) <= radius) {
					enemy.Hit(damage);
				}
			}
		}
		PoolManager.Pools["Projectiles"].Despawn(gameObject);
	}

	void OnDespawn () {
		target = null;
	}
}
