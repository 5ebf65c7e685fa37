// Stand-in for the AdColony video ads plugin: a configured zone has a rewarded video; showing it logs it and reports it watched.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AdColony {
	public static Action<bool> OnVideoFinished;                // ad_was_shown
	public static Action<bool, string, int> OnV4VCResult;      // success, currency name, amount
	static HashSet<string> zones = new HashSet<string>();

	public static void Configure(string appVersion, string appId, string[] zoneIds) {
		zones.UnionWith(zoneIds);
	}

	public static bool IsV4VCAvailable(string zoneId) { return zones.Contains(zoneId); }

	public static void ShowV4VC(bool popup, string zoneId) {
		Debug.Log("AdColony video shown: " + zoneId);
		OnVideoFinished?.Invoke(true);
		OnV4VCResult?.Invoke(true, "reward", 1);
	}
}
