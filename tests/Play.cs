// Plays the game as the start does: a fresh engine, a fresh PlayerPrefs file, typed lines through the host
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play {
	// Every online MainMenu asks the ad-config server's stand-in on 127.0.0.1:18089 (refused at once when it doesn't run)
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Proxy() {
		System.Net.Http.HttpClient.DefaultProxy = new System.Net.WebProxy("http://127.0.0.1:18089");
	}

	// What the last Start and Do printed
	public static StringWriter Out = new StringWriter();

	// Saved values the test gives before the scene loads, e.g. ("Level13", 3), ("Crystals", 500)
	public static void Start(string scene, params (string key, object value)[] prefs) {
		Engine.Reset();
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
		foreach (var p in prefs) {
			if (p.value is int i) PlayerPrefs.SetInt(p.key, i);
			else if (p.value is float f) PlayerPrefs.SetFloat(p.key, f);
			else PlayerPrefs.SetString(p.key, (string)p.value);
		}
		// The game's statics outlive a scene, as they outlive one in the game: a new run starts them anew
		SV.upgGuardians.Clear();
		SV.upgTowers.Clear();
		SV.gameMode = SV.difficulty = SV.music = 0;
		SV.loadedBanner = false;
		SV.timeScale = 1f;
		GUILogic.helpStatus = new GUILogic.HelpStatus();
		GUILogic.levelName = null;
		GuardianUpgrade.currentLevelName = null;
		GuardianUpgrade.isInteractive = false;
		Prime31.GoogleIAB.testPaid = false;
		UnityEngine.Advertisements.Advertisement.testSkipped = false;
		I2.Loc.LocalizationManager.CurrentLanguage = "English";
		Application.systemLanguage = SystemLanguage.English;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Screen.width = 1280;
		Out = new StringWriter();
		Console.SetOut(Out);
		Host.Run(new StringReader(string.Empty), scene);
	}

	// Typed lines, one a line
	public static string Do(string lines) {
		int from = Out.GetStringBuilder().Length;
		foreach (string line in lines.Split('\n'))
			Host.Command(line);
		return Out.ToString().Substring(from);
	}

	public static GameObject Find(string name) {
		return Engine.SceneObjects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
	}

	public static bool Shown(string name) {
		return Find(name) != null;
	}

	public static string Text(string name) {
		return Find(name).GetComponentInChildren<Text>().text;
	}

	public static string Sprite(string name) {
		return Find(name).GetComponent<Image>().sprite.name;
	}

	public static T Get<T>() where T : Component {
		return Engine.SceneObjects.Select(o => o.GetComponent<T>()).First(c => c != null);
	}
}
