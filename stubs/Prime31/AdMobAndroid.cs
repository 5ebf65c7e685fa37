// Stand-in for the Prime31 AdMob plugin: a requested interstitial is ready; showing it logs it.
using UnityEngine;

namespace Prime31 {
	public static class AdMobAndroid {
		static string interstitial;

		public static void requestInterstital(string adUnitId) { interstitial = adUnitId; }

		public static bool isInterstitalReady() { return interstitial != null; }

		public static void displayInterstital() {
			Debug.Log("AdMob interstitial shown: " + interstitial);
			interstitial = null;
		}
	}
}
