// Stand-in for the game engine (UnityEngine): time, application, input, device values, prefs, web.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine {
	public static class Time {
		public static float timeScale = 1f;
		public static float time { get { return (float)Engine.time; } }
		public static float timeSinceLevelLoad { get { return (float)(Engine.time - Engine.levelStart); } }
		public static float deltaTime { get; internal set; } = Engine.FrameTime;
		public static int frameCount { get { return Engine.frame; } }
		public static float realtimeSinceStartup { get { return (float)Engine.unscaled; } }
	}

	public static class Application {
		/// <summary>
		/// These are fixed values here, while Unity reports the device's language and network
		/// state.
		/// </summary>
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isLoadingLevel { get { return Engine.pendingLoad != null; } }
		// Both loads happen at the end of the frame.
		public static void LoadLevel(string name) { Engine.pendingLoad = name; }
		public static AsyncOperation LoadLevelAsync(string levelName) {
			LoadLevel(levelName);
			var a = new AsyncOperation();
			Engine.loads.Add(a);
			return a;
		}
		public static void Quit() { Engine.QuitRequested = true; }
		/// <summary>
		/// This only prints the address, while Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}

	public static class Input {
		public static Vector3 mousePosition { get { return Engine.mouse; } }
		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
		/// <summary>
		/// Any button other than 0 gives false here, while Unity reports each mouse button.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.pointer; }
	}

	public static class Screen {
		/// <summary>
		/// These are plain fields here that code may overwrite, while Unity's Screen.width reports
		/// the real width and cannot be set.
		/// </summary>
		public static int width = 1280, sleepTimeout;
	}
	public static class QualitySettings {
		public static int masterTextureLimit, antiAliasing;
	}
	public static class SystemInfo {
		public static int systemMemorySize = 2048, graphicsMemorySize = 512;
	}
	public sealed class SleepTimeout {
		public const int NeverSleep = -1;
	}
	public static class Resources {
		/// <summary>
		/// This frees nothing and is done at once.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public static class Debug {
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
	}

	// Kept in a JSON file (FilePath, set by the host), read on first use and written on every Set.
	public static class PlayerPrefs {
		class Store { public Dictionary<string, int> ints = new(); public Dictionary<string, float> floats = new(); public Dictionary<string, string> strings = new(); }
		static readonly JsonSerializerOptions opts = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
		static string path;
		static Store store;
		public static string FilePath { get { return path; } set { path = value; store = null; } }
		static Store S { get { return store ??= path != null && File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), opts) : new Store(); } }
		static void Save() { if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(store, opts)); }

		/// <summary>
		/// Each type keeps its own keys here, so one key can hold an int, a float and a string
		/// together, while Unity keeps one value per key.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) { return S.ints.TryGetValue(key, out var v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return S.floats.TryGetValue(key, out var v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return S.strings.TryGetValue(key, out var v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { S.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { S.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { S.strings[key] = value; Save(); }
	}

	// A real HTTP GET with the framework's client (it honours http_proxy).
	public class WWW {
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task task;
		public string text { get; private set; } = "";
		public string error { get; private set; }
		// Frames run faster than the clock here, so a frame that asks waits for the answer (10 s at most).
		public bool isDone { get { task.Wait(); return true; } }
		public WWW(string url) { task = Get(url); }
		async Task Get(string url) {
			try {
				var r = await http.GetAsync(url).ConfigureAwait(false);
				text = await r.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
			} catch (Exception e) { error = e.Message; }
		}
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}
}
