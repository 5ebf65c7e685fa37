// Stand-in for the Prime31 Chartboost plugin: cached ads are ready; showing them logs them.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31 {
	public static class ChartboostAndroid {
		static HashSet<string> moreApps = new HashSet<string>(), interstitials = new HashSet<string>();

		/// <summary>
		/// An empty body, so nothing starts here, unlike the plugin, which starts its Chartboost
		/// session.
		/// </summary>
		public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession) { }

		public static void cacheMoreApps(string location) { moreApps.Add(location); }

		public static bool hasCachedMoreApps(string location) { return moreApps.Contains(location); }

		public static void showMoreApps(string location) { Debug.Log("Chartboost more apps shown: " + location); }

		public static void cacheInterstitial(string location) { interstitials.Add(location); }

		public static bool hasCachedInterstitial(string location) { return interstitials.Contains(location); }

		public static void showInterstitial(string location) {
			Debug.Log("Chartboost interstitial shown: " + location);
			interstitials.Remove(location);
		}
	}
}
