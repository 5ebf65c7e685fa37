// Stand-in for the engine's Advertisements package: ready once initialized; a shown video logs and reports Finished,
// or Skipped when a test's own switch says so.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static bool initialized;
		// Test switch: set only by a test's own code, never by a start, setting, scene or data.
		public static bool testSkipped;  // the player skips each video

		public static void Initialize(string appId) { initialized = true; }

		public static bool isReady(string placementId = null) { return initialized; }

		public static void Show(string placementId, ShowOptions options) {
			Debug.Log("Unity Ads video shown: " + (placementId ?? "default"));
			options.resultCallback?.Invoke(testSkipped ? ShowResult.Skipped : ShowResult.Finished);
		}
	}
}
