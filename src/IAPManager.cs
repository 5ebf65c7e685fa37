/*
 * Runs a store panel that sells crystal packs through Google Play billing and also grants crystals
 * for rewarded videos and Facebook shares. Start sets up billing, the ad networks and the button
 * listeners. Once billing reports itself supported, every configured SKU is queried and the
 * returned prices are written into the pack labels. Purchase remembers the chosen SKU, and the
 * success callback uses it to consume the product and credit that pack's crystals. Each reward
 * adds to SV.crystals, saves the total to PlayerPrefs and stores a timestamp, which LateUpdate
 * compares with the intervals to re-enable the reward buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;
using I2.Loc;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class IAPManager : MonoBehaviour
{
	public GameObject videoAd;
	public Text adLabel;
	public Sprite adAvailable;
	public Sprite done;
	public GameObject facebook;
	public Sprite facebookShare;
	/// <summary>
	/// Minimum gap before the video button is offered again, added to the stored "LastTimeVideoAd"
	/// value in LateUpdate.
	/// </summary>
	public float videoAdInterval = 86400;
	public float facebookInterval = 86400;
	public GameObject panelIAP;
	public List<iap> iaps = new List<iap>();
	/// <summary>
	/// Holds the SKU most recently passed to Purchase. purchaseSucceededEvent reads this rather
	/// than the purchase it receives.
	/// </summary>
	private string currentSKU;

	// AdColony zone ID used for rewarded videos.
	public string zoneID = "YOUR_ADCOLONY_ZONE_ID";

	void OnEnable ()
	{
		// Every subscription here is removed in OnDisable, so a disabled panel gets no billing or
		// share callbacks.
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent += dialogCompletedWithUrlEvent;
	}
	
	
	void OnDisable()
	{
		    // Remove all event handlers
		    GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		    GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		    GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		    GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		    GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		    GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		    GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		    GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		    GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent -= dialogCompletedWithUrlEvent;
	}

	void dialogCompletedWithUrlEvent (string url)
	{
		// Only a non-empty URL counts as a completed share; null or empty goes to the failure
		// branch and grants nothing.
		if (url != null && url != string.Empty) {
			FacebookShareStatus (true);
		} else {
			FacebookShareStatus (false);
		}
		Debug.Log("dialogCompletedWithUrlEvent: " + url);
	}
	
	// Use this for initialization
	void Start () {
		// Replace with your public key
		string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		GoogleIAB.init(key);

		// Both reward buttons start disabled with the "done" sprite; LateUpdate enables them once
		// their interval has passed.
		videoAd.GetComponent<Image> ().sprite = done;
		videoAd.GetComponent<Button> ().enabled = false;
		adLabel.text = ScriptLocalization.Get ("nomoreAd");
		videoAd.GetComponent<Button> ().onClick.AddListener (() => {
			ShowAd();
		});

		facebook.GetComponent<Image> ().sprite = done;
		facebook.GetComponent<Button> ().enabled = false;
		facebook.GetComponent<Button> ().onClick.AddListener (() => {
			FacebookShare();
		});

		foreach (iap iap in iaps) {
			// Copied into a local so that each listener's closure keeps its own pack's SKU.
			string sku = iap.sku;
			iap.button.onClick.AddListener (() => {
				Purchase(sku);
			});
			// Concatenating with an empty string turns the crystal count into label text.
			iap.crystalLabel.text = iap.crystals+string.Empty;
		}

		UnityEngine.Advertisements.Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID");
		
		// Register for video callbacks
		AdColony.OnVideoFinished = OnVideoFinished;
		// The callbacks are assigned before Configure so that results from the configured zone
		// reach this component.
		AdColony.OnV4VCResult = OnV4VCResult;

		// Configure AdColony with the store and the zone id
		AdColony.Configure("version:1.0,store:google", "YOUR_ADCOLONY_APP_ID", new string[] { zoneID });
	}

	void OnVideoFinished(bool ad_was_shown)
	{
		Debug.Log("On Video Finished");
		// An ad that was not shown grants nothing and leaves the timestamp unchanged.
		if (!ad_was_shown)
			return;
		SV.crystals += 300;
		PlayerPrefs.SetInt ("Crystals", SV.crystals);
		// The timestamp is saved as an int because PlayerPrefs stores integers; LateUpdate reads
		// it back.
		PlayerPrefs.SetInt ("LastTimeVideoAd", (int)DateTime.Now.toEpochTime());
	}

	void OnV4VCResult(bool success, string name, int amount)
	{
		if (success)
		{
			Debug.Log("V4VC SUCCESS: name = " + name + ", amount = " + amount);
		}
		else 
		{
			Debug.LogWarning("V4VC FAILED!");
		}
	}

	private void ShowInterstitial() {
		// Returns when no interstitial is loaded. Otherwise CancelInvoke stops every pending
		// Invoke on this component before the ad is displayed.
		if (!AdMobAndroid.isInterstitalReady ())
			return;
		CancelInvoke ();
		AdMobAndroid.displayInterstital ();
	}

	private void ShowAd() {
		// The button is disabled before any ad starts, so repeated taps cannot queue a second
		// video. Also, if neither network is ready, the button stays off until LateUpdate enables
		// it again.
		videoAd.GetComponent<Image> ().sprite = done;
		videoAd.GetComponent<Button> ().enabled = false;
		adLabel.text = ScriptLocalization.Get ("nomoreAd");
		if (AdColony.IsV4VCAvailable (zoneID)) 
		{
			AdColony.ShowV4VC(true, zoneID);
		}
		else if (Advertisement.isReady())
		{
			ShowOptions options = new ShowOptions();
			// Only a Finished result pays out; a skipped or failed video grants no crystals and
			// leaves the cooldown untouched.
			options.resultCallback = result => {
				if (result != ShowResult.Finished)
					return;
				SV.crystals += 300;
				PlayerPrefs.SetInt ("Crystals", SV.crystals);
				PlayerPrefs.SetInt ("LastTimeVideoAd", (int)DateTime.Now.toEpochTime());
			};
			Advertisement.Show(null, options);
		}
	}
	
	private void Purchase(string sku) {
		Debug.Log("Purchase SKU: " + sku);
		this.currentSKU = sku;
		GoogleIAB.purchaseProduct(currentSKU);
	}
	
	private void billingSupportedEvent()
	{
		// All configured SKUs go into one inventory query, and the prices come back through
		// queryInventorySucceededEvent.
		List<string> skus = new List<string>();
		foreach (iap iap in iaps) {
			skus.Add(iap.sku);
			}
		GoogleIAB.queryInventory( skus.ToArray() );
	}
	
	
	private void billingNotSupportedEvent( string error )
	{
		Debug.Log( "billingNotSupportedEvent: " + error );
	}

	private void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		// Each returned product updates the price label of the first pack with an equal SKU. Packs
		// the store did not return keep their current text.
		foreach (GoogleSkuInfo sku in skus) {
			for(int i=0;i<iaps.Count;i++) {
				if(iaps[i].sku == sku.productId) {
					iaps[i].priceLabel.text = sku.price;
					break;
				}	
			}
		}
	}
	
	
	private void queryInventoryFailedEvent( string error )
	{
		Debug.Log( "queryInventoryFailedEvent: " + error);
	}


	private void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
	}


	private void purchaseSucceededEvent( GooglePurchase purchase )
	{
		if(PlayGameServices.isSignedIn())
			PlayGameServices.unlockAchievement( "YOUR_PURCHASE_ACHIEVEMENT_ID", true );
		// Consuming the product lets the same consumable pack be bought again.
		PlayerPrefs.SetInt ("Contributor", 1);
		GoogleIAB.consumeProduct(currentSKU);

		for(int i=0;i<iaps.Count;i++) {
			// Crystals come from the first pack whose SKU equals currentSKU; if no pack matches,
			// none are added.
			if(iaps[i].sku.Equals(currentSKU)) {
				SV.crystals += iaps[i].crystals;
				PlayerPrefs.SetInt ("Crystals", SV.crystals);
				break;
			}
		}
		Debug.Log( "purchaseSucceededEvent: " + purchase );
	}
	
	
	private void purchaseFailedEvent( string error, int response )
	{
		Debug.Log( "purchaseFailedEvent: " + error + ", response: " + response);
	}
	
	
	private void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "consumePurchaseSucceededEvent: " + purchase );
	}
	
	
	private void consumePurchaseFailedEvent( string error )
	{
		Debug.Log( "consumePurchaseFailedEvent: " + error );
	}


	private void FacebookShare() {
		string facebookMsg = "Hey, come and play this awesome game! ;-)";
		facebookMsg += "\n\nBrave Guardians is an epic 3D action fantasy defense game that narrates the story of four heroes (Pepo, Tiko, Zagi & Rapu) -- each with extraordinary abilities.";
		Dictionary <string , string > payloadData = new Dictionary<string , string>(){
			
			{"link", "https://play.google.com/store/apps/details?id=com.brave.guardians"},
			{"name", "Brave Guardians"},
			{"picture", "http://www.fenterio.example/images/braveIcon.png"},	
			{"caption", "Get it for FREE!"},
			{"description", facebookMsg}
		};
		
		FacebookAndroid.showDialog( "stream.publish", payloadData );

	}

	private void FacebookShareStatus(bool flag) {
		// A confirmed share unlocks the achievement when signed in, sets the "Facebook" flag and
		// adds 300 crystals. It then disables the button and starts the share cooldown.
		if (flag) {
			if(PlayGameServices.isSignedIn())
				PlayGameServices.unlockAchievement( "YOUR_FACEBOOK_ACHIEVEMENT_ID", true );
			PlayerPrefs.SetInt ("Facebook", 1);
			SV.crystals += 300;
			PlayerPrefs.SetInt ("Crystals", SV.crystals);
			facebook.GetComponent<Image> ().sprite = done;
			facebook.GetComponent<Button> ().enabled = false;
			PlayerPrefs.SetInt ("LastTimeShareFacebook", (int)DateTime.Now.toEpochTime());

				} else {
			Debug.Log("Facebook Share Error");
		}
	}
	
	
	// Update is called once per frame
	void LateUpdate () {
		// The checks run only while the store panel is visible.
		if (!panelIAP.activeSelf)
			return;
		// The button needs a ready ad from either network and an expired cooldown. For example, a
		// stored time of 1000 with an interval of 86400 enables it once the current epoch time
		// exceeds 87400.
		if ((Advertisement.isReady() || AdColony.IsV4VCAvailable (zoneID)) && (PlayerPrefs.GetInt ("LastTimeVideoAd") + videoAdInterval) < DateTime.Now.toEpochTime()){
			videoAd.GetComponent<Button> ().enabled = true;
			videoAd.GetComponent<Image> ().sprite = adAvailable;
			adLabel.text = ScriptLocalization.Get ("watchAd");
		}
		// The share button is only re-enabled while its object is active.
		if (facebook.activeSelf && ((PlayerPrefs.GetInt ("LastTimeShareFacebook") + facebookInterval) < DateTime.Now.toEpochTime())) {
			facebook.GetComponent<Button> ().enabled = true;
			facebook.GetComponent<Image> ().sprite = facebookShare;
		}
	}

}

[Serializable]
public class iap {
	/// <summary>
	/// Matched against the store's product IDs, both for pricing and for crediting crystals after a
	/// purchase.
	/// </summary>
	public string sku;
	public Button button;
	public Text crystalLabel;
	public Text priceLabel;
	/// <summary>
	/// Number of crystals added to SV.crystals when this pack's purchase succeeds.
	/// </summary>
	public int crystals;
}
