/*
 * Offers a rewarded video that grants bonus crystals. Start hides the panel, registers AdColony
 * callbacks and configures the zone; Update reveals the panel once an AdColony V4VC or Unity Ads
 * video is ready. Pressing the button tries AdColony first and falls back to Unity Ads, and a
 * finished video from either runs AddCrystals.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class VideoAdManager: MonoBehaviour 
{
	public string zoneID;
	public GameObject adPanel;
	public Button showAd;
	public Text crystalsLabel;

	private void Start()
	{
		adPanel.SetActive(false);
		
		AdColony.OnVideoFinished = OnVideoFinished;
		AdColony.OnV4VCResult = OnV4VCResult;	
		AdColony.Configure("version:1.0,store:google", "YOUR_ADCOLONY_APP_ID", new string[] {zoneID});
		
		showAd.onClick.AddListener(() => { ShowAd(); });
	}
	
	private void OnVideoFinished(bool ad_was_shown)
	{
		Debug.Log("On Video Finished");
		if(ad_was_shown) StartCoroutine(AddCrystals());
	}
	
	private void OnV4VCResult(bool success, string name, int amount)
	{
		if (success) {
			Debug.Log("V4VC SUCCESS: name = " + name + ", amount = " + amount);
		} else {
			Debug.LogWarning("V4VC FAILED!");
		}
	}
	
	private void ShowAd()
	{
		showAd.enabled = false;
		if(AdColony.IsV4VCAvailable(zoneID))
		{
			AdColony.ShowV4VC(false,zoneID);
		}
		else if(Advertisement.isReady(null))
		{
			ShowOptions options = new ShowOptions();
			options.resultCallback = (result) => { if(result == ShowResult.Finished) StartCoroutine(AddCrystals()); };
			Advertisement.Show(null, options);
		}
	}
	
	private IEnumerator AddCrystals()
	{
		GUIImpl.videoAdFlag = true;
		float t = GUIImpl.totalCrystals;
		// The bonus is 20% of GUIImpl.totalCrystals; 150 gives 30, which is rounded and added to
		// the saved Crystals before the count-up starts.
		float extraCrystals = GUIImpl.totalCrystals * 0.2f;
		float totalCrystals = t + extraCrystals;
		
		int globalCrystals = PlayerPrefs.GetInt("Crystals");
		PlayerPrefs.SetInt("Crystals", globalCrystals + Mathf.RoundToInt(extraCrystals));		

		showAd.GetComponentInChildren<Text>().text = I2.Loc.ScriptLocalization.Get("ThankYou");
		
		// Counts the label up by 10 per frame, capped at the final total: going from 150 to 180
		// shows 160, 170, then 180.
		while (t < totalCrystals)
		{
			t = Mathf.Min(t + 10f, totalCrystals);
			crystalsLabel.text = string.Empty + t;
			yield return null;
		}		
	}
	
	private void Update()
	{
		if(adPanel.activeSelf) return;
		
		if(AdColony.IsV4VCAvailable(zoneID) || Advertisement.isReady(null))
		{
			adPanel.SetActive(true);
		}
	}
}
