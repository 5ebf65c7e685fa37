// Stand-in for the Prime31 Facebook plugin: a dialog completes at once and reports its post's address.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31 {
	public static class FacebookAndroid {
		static int posts;

		public static void showDialog(string dialogType, Dictionary<string, string> parameters) {
			Debug.Log("Facebook dialog shown: " + dialogType);
			FacebookManager.completed("https://facebook.example/posts/" + ++posts);
		}
	}

	public static class FacebookManager {
		public static event Action<string> dialogCompletedWithUrlEvent;

		internal static void completed(string url) { dialogCompletedWithUrlEvent?.Invoke(url); }
	}
}
