// Stand-in for the Prime31 Play Games plugin: signing in always works; achievements are logged.
using UnityEngine;

namespace Prime31 {
	public static class PlayGameServices {
		static bool signedIn;

		public static void authenticate() {
			signedIn = true;
			Debug.Log("Play Games: signed in");
		}

		public static bool isSignedIn() { return signedIn; }

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification) {
			Debug.Log("Play Games achievement unlocked: " + achievementId);
		}

		public static void showAchievements() { Debug.Log("Play Games: achievements shown"); }
	}
}
