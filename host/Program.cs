// The start: loads a scene and plays it from typed lines (tap NAME, tap X Z, key NAME, wait SECONDS, show)
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host {
	const string Usage = "usage: tap NAME | tap X Z | key NAME | wait SECONDS | show";

	// Device values: PREFS (PlayerPrefs file), WIDTH (screen width), SYSLANG (system language), OFFLINE (set: no internet)
	static void Main(string[] args) {
		string prefs = Environment.GetEnvironmentVariable("PREFS");
		PlayerPrefs.FilePath = prefs ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "guardians", "PlayerPrefs.json");
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(PlayerPrefs.FilePath)));
		string v = Environment.GetEnvironmentVariable("WIDTH");
		if (v != null) Screen.width = int.Parse(v);
		v = Environment.GetEnvironmentVariable("SYSLANG");
		if (v != null) Application.systemLanguage = Enum.Parse<SystemLanguage>(v);
		if (Environment.GetEnvironmentVariable("OFFLINE") != null) Application.internetReachability = NetworkReachability.NotReachable;
		Run(Console.In, args.Length > 0 ? args[0] : "MainMenu");
	}

	// Until Application.Quit or the end of input
	public static void Run(TextReader input, string startScene) {
		Scenes.Register();
		// A scene started by name has the language the menu would have set
		SV.language = PlayerPrefs.GetString("Language");
		if (SV.language == string.Empty)
			SV.language = "English";
		I2.Loc.LocalizationManager.CurrentLanguage = SV.language;
		Engine.LoadScene(startScene);
		string line;
		while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
			Command(line);
	}

	public static void Command(string line) {
		string[] w = line.Trim().Split(' ', 2);
		string arg = w.Length > 1 ? w[1].Trim() : string.Empty;
		string[] xz = arg.Split(' ');
		float x, z, s;
		KeyCode key;
		if (w[0] == "tap" && xz.Length == 2 && Num(xz[0], out x) && Num(xz[1], out z)) {
			Engine.PointerDown(new Vector3(x, z, 0), null);
			Frames(1);
		} else if (w[0] == "tap" && arg != string.Empty) {
			Tap(arg);
		} else if (w[0] == "key" && Enum.TryParse(arg, out key)) {
			Engine.PressKey(key);
			Frames(1);
		} else if (w[0] == "wait" && Num(arg, out s)) {
			Frames((int)Math.Round(s * 30));
		} else if (w[0] == "show") {
			foreach (GameObject root in Engine.SceneObjects.Where(o => IsCanvas(o.transform)).ToList())
				Print(root.transform, string.Empty);
		} else {
			Console.WriteLine(Usage);
		}
	}

	static bool Num(string s, out float f) {
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
	}

	static void Frames(int n) {
		for (int i = 0; i < n && !Engine.QuitRequested; i++)
			Engine.Frame();
	}

	// A UI object gets the pointer and then its button's click; a world object the pointer at its ground point
	static void Tap(string name) {
		GameObject go = Engine.SceneObjects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		if (go == null) {
			Console.WriteLine("no active object " + name);
			return;
		}
		Vector3 pos = go.transform.position;
		bool ui = false;
		for (Transform t = go.transform; t != null; t = t.parent)
			ui |= IsCanvas(t);
		if (ui) {
			Engine.PointerDown(pos, go);
			Frames(1);
			Button button = go.GetComponent<Button>();
			if (button != null && button.enabled && go.activeInHierarchy)
				button.onClick.Invoke();
		} else {
			Engine.PointerDown(new Vector3(pos.x, pos.z, 0), null);
			Frames(1);
		}
	}

	static bool IsCanvas(Transform t) {
		return t.parent == null && t.name == "Canvas";
	}

	// One line an active UI object, indented under its parent; a button's label is on its line;
	// like childless siblings in a row make one line with their count
	static void Print(Transform parent, string indent) {
		string last = null;
		int run = 0;
		foreach (Transform t in parent) {
			if (!t.gameObject.activeSelf || t.name == "Text" && parent.GetComponent<Button>() != null)
				continue;
			string line = indent + t.name + Describe(t);
			Button button = t.GetComponent<Button>();
			if (button != null) {
				foreach (Transform c in t)
					if (c.name == "Text" && c.gameObject.activeSelf) line += Describe(c);
				if (!button.enabled) line += " (off)";
			}
			if (line == last && t.childCount == 0) {
				run++;
				continue;
			}
			Flush(last, run);
			last = t.childCount == 0 ? line : null;
			run = 1;
			if (last == null) {
				Console.WriteLine(line);
				Print(t, indent + "  ");
			}
		}
		Flush(last, run);
	}

	static void Flush(string line, int run) {
		if (line != null)
			Console.WriteLine(run > 1 ? line + " x" + run : line);
	}

	static string Describe(Transform t) {
		string s = string.Empty;
		Text text = t.GetComponent<Text>();
		if (text != null && !string.IsNullOrEmpty(text.text))
			s += " \"" + text.text.Replace("\n", " ") + "\"";
		Image image = t.GetComponent<Image>();
		if (image != null && image.sprite != null)
			s += " [" + image.sprite.name + "]";
		if (image != null && image.fillAmount < 1f)
			s += " fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture);
		return s;
	}
}
