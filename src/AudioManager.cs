using UnityEngine;

public static class AudioManager {
	// The source of the one-shot sounds
	static AudioSource sounds;

	public static void Play (AudioClip clip) {
		// The music lives on the Intro object, kept across the scenes
		GameObject intro = GameObject.FindWithTag("Intro");
		if (!intro) {
			intro = new GameObject("Intro");
			intro.tag = "Intro";
			intro.AddComponent<AudioSource>();
			Object.DontDestroyOnLoad(intro);
		}
		AudioSource music = intro.GetComponent<AudioSource>();
		music.mute = SV.music == 1;
		if (music.clip == clip && music.isPlaying) {
			return;
		}
		music.clip = clip;
		music.loop = true;
		music.Play();
	}

	public static void Play2D (AudioClip clip) {
		if (!sounds) {
			GameObject go = new GameObject("Sounds");
			Object.DontDestroyOnLoad(go);
			sounds = go.AddComponent<AudioSource>();
		}
		sounds.PlayOneShot(clip);
	}

	public static void ManageBGM (bool flag) {
		// true turns the music off, false on
		GameObject intro = GameObject.FindWithTag("Intro");
		if (intro) {
			intro.GetComponent<AudioSource>().mute = flag;
		}
	}
}
