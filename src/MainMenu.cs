/*
 * Sets up the main menu. Awake picks texture and anti-aliasing quality from screen width and
 * memory, keeps the screen awake and resolves the game language. Start wires the buttons, restores
 * the saved volume and, when online and no banner is marked loaded in SV, fetches ad ids over the
 * network. The Start button loads the "Levels" scene after a short delay, Credits opens a panel,
 * and both OK buttons close the credits and warning panels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour {

	public Button startButton;
	public Button creditsButton;
	public Button okButton;
	public Button okButton2;

	public AudioClip introMusic;
	public AudioClip tapClip;

	public GameObject creditsPanel;
	public GameObject warningPanel;

	private float volume;
	private bool isPlay;

	public Sprite loadingIcon;

	public string pub_id="YOUR_ADMOB_BANNER_ID";
    public string intersticial="YOUR_ADMOB_INTERSTITIAL_ID";
    public string app_id="YOUR_APP_ID";
    public string app_sign="YOUR_APP_SIGNATURE";

	void Awake() {
		//Set optimized graphics settings to be a little more fluid on mobile devices
		try{
			float width=Screen.width;
			// For example a 1920-wide screen gets full-resolution textures, and gets 2x
			// anti-aliasing only with more than 1200 MB system and 200 MB graphics memory; a
			// 1024-wide screen gets half-resolution textures and no anti-aliasing.
			if(width>=1280){
				QualitySettings.masterTextureLimit=0;
				if(SystemInfo.systemMemorySize>1200 && SystemInfo.graphicsMemorySize>200){
					QualitySettings.antiAliasing=2;
				}else{
					QualitySettings.antiAliasing=0;
				}
			}else{
				QualitySettings.masterTextureLimit=1;
				QualitySettings.antiAliasing=0;
			}
		}catch(System.Exception e){
			QualitySettings.masterTextureLimit=1;
			QualitySettings.antiAliasing=0;
			Debug.LogError(e.StackTrace);
		}
		//We lock the screen to be always awake
		Screen.sleepTimeout=SleepTimeout.NeverSleep;
		//Set game's language
		SV.language=PlayerPrefs.GetString("Language");
		// No language is stored yet, so the OS language is mapped to one of seven supported names,
		// defaulting to English, and saved so later launches skip this.
		if(SV.language==string.Empty){
			//Get language from the os
			switch(Application.systemLanguage){
			case SystemLanguage.English: SV.language="English"; break;
			case SystemLanguage.Spanish: SV.language="Spanish"; break;
			case SystemLanguage.Portuguese: SV.language="Portuguese"; break;
			case SystemLanguage.Russian: SV.language="Russian"; break;
			case SystemLanguage.French: SV.language="French"; break;
			case SystemLanguage.German: SV.language="German"; break;
			case SystemLanguage.Italian: SV.language="Italian"; break;
			default: SV.language="English"; break;
			}
			PlayerPrefs.SetString("Language",SV.language);
		}
		I2.Loc.LocalizationManager.CurrentLanguage=SV.language;
	}

	void Start () {
		//Play intro sound
		AudioManager.Play(introMusic);
		volume=PlayerPrefs.GetFloat("Volume");
		// A stored volume of 0, which is also what GetFloat returns when nothing was saved, plays
		// at full volume.
		if(volume==0f){
			AudioListener.volume=1f;
		}else{
			AudioListener.volume=volume;
		}
		creditsPanel.SetActive(false);
		warningPanel.SetActive(false);
		startButton.onClick.AddListener(()=>LoadButton("Start"));
		creditsButton.onClick.AddListener(()=>LoadButton("Credits"));
		okButton.onClick.AddListener(()=>ExitMenu());
        okButton2.onClick.AddListener(()=>ExitMenu());
        if(Application.internetReachability!=NetworkReachability.NotReachable){
        	if(!SV.loadedBanner){
				StartCoroutine(ShowAds());
			}
        }
	}
	
	void Update () {
		// Escape closes the credits panel first; only with credits closed does it quit the
		// application.
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(creditsPanel.activeSelf){
				creditsPanel.SetActive(false);
			}else{
				Application.Quit();
			}
		}
	}

	private void ExitMenu(){
		AudioManager.Play2D(tapClip);
		creditsPanel.SetActive(false);
		warningPanel.SetActive(false);
	}

	private void LoadButton(string button){
		// isPlay stays true once Start is pressed, so further taps on either button are ignored
		// from then on.
		if(isPlay){
			return;
		}
		AudioManager.Play2D(tapClip);
		if(button.Equals("Start")){
			isPlay=true;
			//Put a 'loading' icon
			startButton.GetComponent<Image>().sprite=loadingIcon;
			// LoadLevel runs half a second later, after the tap sound has started and the loading
			// icon is set.
			Invoke("LoadLevel",0.5f);
		}else if(button.Equals("Credits")){
			creditsPanel.SetActive(true);
		}
	}

	void LoadLevel(){
		Application.LoadLevelAsync("Levels");
		if(!Application.isLoadingLevel){
			warningPanel.SetActive(true);
		}
	}

	IEnumerator ShowAds(){
        string url="http://ads.example/ads.php?appname=BraveGuardiansAnd";
        WWW www=new WWW(url);
        yield return www;
        // On a request error the current id values are kept and still saved below.
        if(www.error!=null){
            //Error
        }else{
            //Process the new strings to use the correct ids for showing the ads
            var json=www.text;
            var dict=MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
            if(dict!=null){
                // Each id is replaced only by a non-empty string from the response; otherwise the
                // existing value stays.
                if(((string)dict["pub_id"])!=null && ((string)dict["pub_id"])!=string.Empty){
                    pub_id=(string)dict["pub_id"];
                }
                if((string)dict["intersticial"]!=null && ((string)dict["intersticial"])!=string.Empty){
                    intersticial=(string)dict["intersticial"];
                }
                if((string)dict["app_id"]!=null && (string)dict["app_id"]!=string.Empty){
                    app_id=(string)dict["app_id"];
                }
                if((string)dict["app_sign"]!=null && (string)dict["app_sign"]!=string.Empty){
                    app_sign=(string)dict["app_sign"];
                }
            }
        }
        // The ids are written to PlayerPrefs in every case, so later readers find either the
        // fetched ids or the field defaults.
        PlayerPrefs.SetString("pub_id",pub_id);
        PlayerPrefs.SetString("intersticial",intersticial);
        PlayerPrefs.SetString("app_id",app_id);
        PlayerPrefs.SetString("app_sign",app_sign);
        yield return null;
    }
}
