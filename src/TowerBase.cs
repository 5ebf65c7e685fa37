/*
 * Each frame picks the nearest active enemy from PoolManager.Props within the current upgrade
 * level's radius. Once that level's shoot delay has passed, it spawns a projectile at the turret
 * with the level's damage and this target, which TowerRotation also turns toward.
 */
using UnityEngine;

public class TowerBase : MonoBehaviour {
	public GameObject rangeInd;
	public Transform turret;
	public GameObject projectile;
	[HideInInspector]
	public Transform target;

	Upgrade upgrade;
	float lastShot;

	void Start () {
		upgrade = GetComponent<Upgrade>();
	}

	void Update () {
		UpgOptions options = upgrade.options[upgrade.curLvl];
		// The nearest live enemy in the level's radius
		target = null;
		// Seeded with the radius, so it is both the range limit and the distance to beat.
		float nearest = options.radius;
		foreach (Properties enemy in PoolManager.Props.Values) {
			float dist = Vector3.Distance(transform.position, enemy.transform.position);
			if (enemy.gameObject.activeSelf && dist <= nearest) {
				nearest = dist;
				target = enemy.transform;
			}
		}
		if (target && Time.time - lastShot >= options.shootDelay) {
			lastShot = Time.time;
			GameObject shot = PoolManager.Pools["Projectiles"].Spawn(projectile, turret.position, turret.rotation);
			Projectile proj = shot.GetComponent<Projectile>();
			proj.damage = options.damage;
			proj.target = target;
		}
	}
}
