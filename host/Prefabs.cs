// Prefab builders for the level scenes and the level map: guardians, enemies and towers (assets) from data/
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Builds prefab objects for guardians, enemies, towers, effects and shots from JSON under data/,
/// adds their components and child objects through Kit helpers, and registers each finished root
/// with Engine.MakeAsset. Guardian and Tower get their projectiles from Shot. Guardian, Enemy and
/// Tower add rendered children with Shape and colliders with Box.
/// </summary>
public static class Prefabs {
	// A guardian: GuardianAI with its levels, its animations, range, health bar, shot point, attack area, blob shadow and body
	public static GameObject Guardian(string name) {
		// The name must be a key of guardians.json, or data is null and the lookups below fail.
		JToken data = Kit.Data("guardians.json")[name];
		GameObject go = Kit.Obj(name, null, "Guardian", "Guardian");
		GuardianAI ai = go.AddComponent<GuardianAI>();
		Kit.Populate(ai, data["GuardianAI"]);
		go.AddComponent<CharacterController>().radius = 0.5f;
		Animation anim = go.AddComponent<Animation>();
		// Each clip is one second long and is added under its own name, so it can be played by
		// that name.
		foreach (string clip in new[] { "idle", "running", "hit1", "hit2", "hit3", "dying" })
			anim.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
		ai.rangeInd = Shape("Range", go.transform);
		ai.healthbar = Shape("Healthbar", go.transform);
		ai.shotPos = Kit.Obj("ShotPos", go.transform).transform;
		ai.shotPos.position = new Vector3(0, 1.5f, 0.5f);
		// AttackArea stays a direct child of the guardian and is stored as attackArea, because
		// Properties.AreaOf finds the guardian through the trigger's parent and compares the
		// trigger with attackArea.
		SphereCollider area = Kit.Obj("AttackArea", go.transform, "Ignore Raycast").AddComponent<SphereCollider>();
		area.isTrigger = true;
		ai.attackArea = area;
		Shape("Blob", go.transform).AddComponent<RepositionBlob>();
		Box(Kit.Obj("BodyArea", go.transform, "GuardianBody"), new Vector3(0, 1, 0), new Vector3(2.5f, 2, 2.5f));
		// The three hit effects share one object, as do the death and despawn effects.
		ai.hit1Effect = ai.hit2Effect = ai.hit3Effect = Effect("HitFx");
		ai.deathEffect = ai.despawnEffect = Effect("DeathFx");
		ai.spawnEffect = Effect("SpawnFx");
		// A guardian whose entry has no projectile key keeps a null projectile.
		if (data["projectile"] != null)
			ai.projectile = Shot(name + "Shot", data["projectile"]);
		if (data["expProjectile"] != null)
			ai.expProjectile = Shot(name + "Blast", data["expProjectile"]);
		Kit.Fill(ai, go.transform);
		Engine.MakeAsset(go);
		return go;
	}

	// An enemy: Properties and TweenMove from data/enemies.json, tagged Ground or Air
	public static GameObject Enemy(string type) {
		JToken data = Kit.Data("enemies.json")[type];
		string tag = (string)data["tag"];
		GameObject go = Kit.Obj(type, null, "Enemies", tag);
		Properties props = go.AddComponent<Properties>();
		Kit.Populate(props, data["Properties"]);
		// PoolManager names each copy by appending a number to the prefab name, for example "type
		// 3", so Properties.name keeps the plain type.
		props.name = type;
		TweenMove move = go.AddComponent<TweenMove>();
		Kit.Populate(move, data["TweenMove"]);
		move.rangeInd = Shape("Range", go.transform);
		move.rangeInd.renderer.enabled = false;
		// the flyers fly above the path
		Box(go, new Vector3(0, tag == "Air" ? 3 : 1, 0), new Vector3(1.5f, 2, 1.5f));
		props.bomber = Kit.Obj("Bomb", go.transform).AddComponent<Animation>();
		// Every enemy gets a Bomb animation, but it is enabled only when the entry has a bomber
		// key.
		props.bomber.enabled = data["bomber"] != null;
		Engine.MakeAsset(go);
		return go;
	}

	// A tower: a root holding the tower's own object (TowerBase, Upgrade, collider), its turret and range
	public static GameObject Tower(string name) {
		// The whole file is read because the tower's own entry and the shared factors list are
		// both needed.
		JToken data = Kit.Data("towers.json");
		GameObject go = Kit.Obj(name);
		// Upgrade sits on this child and not on the root, and TowerManager reaches it with
		// GetComponentInChildren.
		GameObject body = Kit.Obj(name, go.transform, "Tower");
		Box(body, new Vector3(0, 1.5f, 0), new Vector3(3, 3, 3));
		Upgrade upgrade = body.AddComponent<Upgrade>();
		// These level values are multiplied in place by Upgrade.SetUpgFactors.
		upgrade.options = data[name]["options"].ToObject<List<UpgOptions>>();
		upgrade.factors = data["factors"].ToObject<List<Upgrade.Factors>>();
		TowerBase tower = body.AddComponent<TowerBase>();
		tower.rangeInd = Shape("Range", body.transform);
		tower.turret = Kit.Obj("Turret", body.transform).transform;
		tower.turret.position = new Vector3(0, 3, 0);
		TowerRotation rotation = tower.turret.gameObject.AddComponent<TowerRotation>();
		rotation.towerBase = tower;
		rotation.enabled = false;
		tower.projectile = Shot(name + "Shot", data[name]["projectile"]);
		Engine.MakeAsset(go);
		return go;
	}

	// A pooled effect: only something to see
	public static GameObject Effect(string name) {
		// A null parent makes the effect a root object of its own.
		GameObject go = Shape(name, null);
		Engine.MakeAsset(go);
		return go;
	}

	// A shot with its trail
	static GameObject Shot(string name, JToken values) {
		GameObject go = Kit.Obj(name);
		Kit.Populate(go.AddComponent<Projectile>(), values);
		TrailRenderer trail = go.AddComponent<TrailRenderer>();
		trail.startWidth = 0.3f;
		go.AddComponent<ResetTrail>().trail = trail;
		Engine.MakeAsset(go);
		return go;
	}

	public static GameObject Shape(string name, Transform parent) {
		GameObject go = Kit.Obj(name, parent);
		go.AddComponent<Renderer>().material = new Material { name = name };
		return go;
	}

	public static void Box(GameObject go, Vector3 center, Vector3 size) {
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
	}
}
