// MainMenu, then the language rule
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class MenuTests {
	static string[] ids = { "pub_id", "intersticial", "app_id", "app_sign" };

	// Quality, language, volume, music; credits; Start loads Levels; Escape quits
	[Fact]
	public void MenuOpens() {
		Play.Start("MainMenu", ("Volume", 0.5f));
		Assert.Equal((0, 2), (QualitySettings.masterTextureLimit, QualitySettings.antiAliasing));
		Assert.Equal("English", PlayerPrefs.GetString("Language"));
		Play.Do("wait 0.1");
		AudioSource music = GameObject.FindWithTag("Intro").GetComponent<AudioSource>();
		Assert.True(music.isPlaying && music.clip.name == "intro");
		Assert.Equal(0.5f, AudioListener.volume);
		Play.Do("tap creditsButton");
		Assert.True(Play.Shown("creditsPanel"));
		Play.Do("tap okButton");
		Assert.False(Play.Shown("creditsPanel"));
		Play.Do("tap creditsButton\nkey Escape");
		Assert.False(Play.Shown("creditsPanel") || Engine.QuitRequested);
		Play.Do("tap startButton");
		Assert.Equal("loadingIcon", Play.Sprite("startButton"));
		Play.Do("wait 0.6");
		Assert.Equal("Levels", Application.loadedLevelName);
		// back on a narrow screen: low quality
		Screen.width = 800;
		Play.Do("wait 1.1\ntap back\nwait 1.1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal((1, 0), (QualitySettings.masterTextureLimit, QualitySettings.antiAliasing));
		Play.Do("key Escape");
		Assert.True(Engine.QuitRequested);
		Assert.DoesNotContain("Error:", Play.Out.ToString());
	}

	// The ids from the ad-config server, or the current ones when it can't be reached
	[Fact]
	public void AdIds() {
		Play.Start("MainMenu");
		Play.Do("wait 0.1");
		Assert.Equal(new[] { "YOUR_ADMOB_BANNER_ID", "YOUR_ADMOB_INTERSTITIAL_ID", "YOUR_APP_ID", "YOUR_APP_SIGNATURE" }, System.Array.ConvertAll(ids, k => PlayerPrefs.GetString(k)));
		string dll = Directory.GetFiles(Path.Combine(Kit.DataDir, "..", "stubs", "AdServer", "bin"), "AdServer.dll", SearchOption.AllDirectories)[0];
		Process server = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" 18089") { RedirectStandardOutput = true });
		try {
			for (int i = 0; !Listens(); i++) {
				Assert.True(i < 100, "the ad server did not start");
				System.Threading.Thread.Sleep(100);
			}
			Play.Start("MainMenu");
			Play.Do("wait 0.1");
			JsonElement ads = JsonDocument.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(dll), "ads.json"))).RootElement;
			foreach (string k in ids)
				Assert.Equal(ads.GetProperty(k).GetString(), PlayerPrefs.GetString(k));
		} finally {
			server.Kill();
			server.WaitForExit();
		}
	}

	static bool Listens() {
		try {
			using (new TcpClient("127.0.0.1", 18089)) return true;
		} catch (SocketException) {
			return false;
		}
	}

	// A returning online player gets an interstitial, a new one none; More Apps once cached
	[Fact]
	public void MenuAds() {
		Play.Start("MainMenu");
		Play.Do("wait 0.5");
		Assert.DoesNotContain("interstitial shown", Play.Out.ToString());
		Play.Start("MainMenu", ("Level13", 2));
		Assert.False(Play.Shown("moreApps"));
		Assert.Matches("(AdMob|Chartboost) interstitial shown", Play.Do("wait 0.5"));
		Assert.Contains("Chartboost more apps shown: Startup", Play.Do("tap moreApps"));
	}

	// The language from the system on a first run, English for an unlisted one, the saved one after
	[Fact]
	public void LanguageFromSystem() {
		foreach ((SystemLanguage system, string saved, string expected) in new[] {
			(SystemLanguage.Spanish, null, "Spanish"), (SystemLanguage.Japanese, null, "English"), (SystemLanguage.English, "Russian", "Russian") }) {
			// the menu reached from the map, so the system's language is set before it wakes
			if (saved == null) Play.Start("Levels");
			else Play.Start("Levels", ("Language", saved));
			Application.systemLanguage = system;
			Play.Do("wait 1.1\ntap back\nwait 1.1");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.Equal(expected, PlayerPrefs.GetString("Language"));
			Assert.Equal(expected, I2.Loc.LocalizationManager.CurrentLanguage);
		}
	}
}
