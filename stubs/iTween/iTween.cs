// Stand-in for the iTween animation plugin: PunchScale runs on the engine's frames; the camera fades are rendering and draw nothing.
using System;
using UnityEngine;

public class iTween : MonoBehaviour {
	Vector3 original, amount;
	float time, elapsed;

	// Punches the target's localScale by amount and settles back to it over time; a new punch
	// while one runs starts again from the original scale.
	public static void PunchScale(GameObject target, Vector3 amount, float time) {
		iTween punch = target.GetComponent<iTween>();
		if (punch == null) punch = target.AddComponent<iTween>();
		if (punch.enabled && punch.elapsed < punch.time) target.transform.localScale = punch.original;
		punch.original = target.transform.localScale;
		punch.amount = amount;
		punch.time = time;
		punch.elapsed = 0;
		punch.enabled = true;
	}

	void Update() {
		elapsed += Time.deltaTime;
		if (elapsed >= time) {
			transform.localScale = original;
			enabled = false;
			return;
		}
		// A damped oscillation: three swings that shrink to nothing by the end.
		float p = elapsed / time;
		transform.localScale = original + amount * ((float)Math.Sin(p * 6 * Math.PI) * (1 - p));
	}

	public static void CameraFadeAdd() { }

	public static void CameraFadeFrom(float amount, float time) { }

	public static void CameraFadeTo(float amount, float time) { }
}
