/*
 * After each frame's updates, sets world rotation to face straight down, whatever the parent's
 * rotation.
 */
using UnityEngine;

public class RepositionBlob : MonoBehaviour {
	
	private Transform trans;

	private void Start() {
		trans = transform;
	}

	private void LateUpdate() {
		trans.rotation = Quaternion.LookRotation(Vector3.down);
	}
}
