/*
 * Hides a trail by zeroing its widths on the OnDespawn message and restores the widths captured at
 * Start on OnSpawn.
 */
using UnityEngine;

public class ResetTrail : MonoBehaviour {

	public TrailRenderer trail;
	
	private float startWidth;
	private float endWidth;
	
	
	void Start () {
		startWidth = trail.startWidth;
		endWidth = trail.endWidth;
	}
	
	void OnSpawn() {
		if(startWidth == 0) return;
		
		trail.startWidth = startWidth;
		trail.endWidth = endWidth;
	}
	
	void OnDespawn() {
		trail.startWidth = 0f;
		trail.endWidth = 0f;
	}

}
