/*
 * Sets up Chartboost and shows a more-apps button once its content is cached; players past a saved
 * level who have network access also get one interstitial, from AdMob or Chartboost, picked at
 * random.
 */
using UnityEngine;
using UnityEngine.UI;

public class CBIManager : MonoBehaviour {
	bool ads;
	public Button moreApps;
	public void Awake(){
		moreApps.gameObject.SetActive (false);
		// Ads need a saved Level13 value above zero and some network reachability.
		if(PlayerPrefs.GetInt ("Level13") > 0 && Application.internetReachability != NetworkReachability.NotReachable)
			ads = true;
		else
			ads = false;
		Prime31.ChartboostAndroid.init(PlayerPrefs.GetString("app_id"), PlayerPrefs.GetString("app_sign") , true );
		Prime31.ChartboostAndroid.cacheMoreApps("Startup");
		// Polls every half second; HasMoreApps stops the polling once content is cached.
		InvokeRepeating ("HasMoreApps", 0, 0.5f);
	}
	
	public void Start(){
		if(ads){
			// Each of the two networks is picked with even odds.
			if(Random.value >= 0.5f){
				Prime31.AdMobAndroid.requestInterstital(PlayerPrefs.GetString("intersticial"));
				// Polls every 0.2 seconds, shows the ad once it is ready, then cancels itself.
				InvokeRepeating("ShowInterstitialAd",0,0.2f);
			}else{
				Prime31.ChartboostAndroid.cacheInterstitial("ItemStore");
				InvokeRepeating("ShowChartBoost",0,0.2f);
			}
		}
		moreApps.onClick.AddListener(()=>{MoreApps();});
	}
	
	private void MoreApps(){
		Prime31.ChartboostAndroid.showMoreApps("Startup");
	}
	
	private void HasMoreApps(){
		if(Prime31.ChartboostAndroid.hasCachedMoreApps("Startup")){
			moreApps.gameObject.SetActive(true);
			CancelInvoke("HasMoreApps");
		}
	}
	
	private void ShowChartBoost(){
		Debug.Log ("ShowChartBoost");
		if(Prime31.ChartboostAndroid.hasCachedInterstitial("ItemStore")){
			Prime31.ChartboostAndroid.showInterstitial("ItemStore");
			CancelInvoke("ShowChartBoost");
		}
	}
	
	private void ShowInterstitialAd(){
		Debug.Log ("ShowInterstitialAd");
		if(Prime31.AdMobAndroid.isInterstitalReady()){
			Prime31.AdMobAndroid.displayInterstital();
			CancelInvoke("ShowInterstitialAd");
		}
	}
}
