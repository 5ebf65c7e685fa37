using UnityEngine;
using System.Collections.Generic;

public class Properties : MonoBehaviour {
	// The enemy's type; its object's own name tells the live enemies apart
	public string name;
	public float damage;
	public float health;
	[HideInInspector]
	public float orghealth;
	public float[] pointsToEarn;
	public int damageToDeal;
	public Behaviour bomber;
	// Seconds between two hits on the guardian it fights
	public float hitDelay;
	[HideInInspector]
	public TweenMove myMove;

	GuardianAI guardian;
	float lastHit;
	// The guardians whose attack area it is in
	List<GuardianAI> areas = new List<GuardianAI>();

	void Awake () {
		myMove = GetComponent<TweenMove>();
		// Each difficulty step adds half the health
		orghealth = health * (1f + SV.difficulty * 0.5f);
	}

	void OnSpawn () {
		PoolManager.Props[gameObject.name] = this;
		health = orghealth;
		guardian = null;
	}

	void OnDespawn () {
		foreach (GuardianAI g in areas) {
			if (g) {
				g.inRange.Remove(gameObject);
			}
		}
		areas.Clear();
	}

	void Update () {
		// Only a stopped enemy fights
		if (myMove.tween == null || !myMove.tween.isPaused) {
			return;
		}
		if (!guardian) {
			KeepMove();
			return;
		}
		if (Time.time - lastHit >= hitDelay) {
			lastHit = Time.time;
			guardian.GetHit(damage);
		}
	}

	public void Hit (float damage) {
		// A hit that comes after its end
		if (!gameObject.activeSelf) {
			return;
		}
		// Armor takes half of each hit
		health -= myMove.armor ? damage * 0.5f : damage;
		if (health <= 0f) {
			GameHandler.resources += pointsToEarn[0] * GameHandler.upgFactor.coins;
			GameHandler.enemiesAlive--;
			PoolManager.Pools["Enemies"].Despawn(gameObject);
		}
	}

	public void StopMove (GuardianAI guardian) {
		// Stops and fights that guardian until one of them dies
		this.guardian = guardian;
		lastHit = Time.time;
		myMove.tween.isPaused = true;
	}

	public void RemoveGuardian (GuardianAI guardian) {
		if (this.guardian == guardian) {
			KeepMove();
		}
	}

	public void KeepMove () {
		guardian = null;
		if (myMove.tween != null) {
			myMove.tween.isPaused = false;
		}
	}

	void OnTriggerEnter (Collider other) {
		GuardianAI g = AreaOf(other);
		if (g && !g.inRange.Contains(gameObject)) {
			g.inRange.Add(gameObject);
			areas.Add(g);
		}
	}

	void OnTriggerExit (Collider other) {
		GuardianAI g = AreaOf(other);
		if (g) {
			g.inRange.Remove(gameObject);
			areas.Remove(g);
		}
	}

	GuardianAI AreaOf (Collider other) {
		// Only a guardian's attack area counts
		if (other.transform.parent == null) {
			return null;
		}
		GuardianAI g = other.transform.parent.GetComponent<GuardianAI>();
		if (g && g.attackArea == other) {
			return g;
		}
		return null;
	}
}
