/*
 * Stops the tagged intro music, unloads unused assets, then loads the level named by
 * GuardianUpgrade.currentLevelName.
 */
using UnityEngine;

public class Loading : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GameObject intro = GameObject.FindWithTag ("Intro");
		if(intro) {
			AudioSource aud = intro.GetComponent<AudioSource> ();
			aud.Stop ();
			aud = null;
		}

		intro = null;

		Resources.UnloadUnusedAssets ();

		Application.LoadLevel (GuardianUpgrade.currentLevelName);
	}
}
