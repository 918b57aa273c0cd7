/*
 * Configures AdMob through AndroidAdMobController in Awake and creates a hidden bottom smart
 * banner. Awake also requests the first interstitial. The rest of the game then uses the static
 * methods to show or hide the title banner and to show an interstitial now and then. The
 * interstitial event handlers and the show methods share the static ready flag. Start keeps the
 * object alive across scene loads.
 */
using UnityEngine;

public class AdManager : MonoBehaviour
{
	private static int _titleShowCount = 0;
	private static int _titleRefreshLimit = 3; 

	private static int _interstitialAttempts;
	private static int _maxAttempts = 4;

	private static GoogleMobileAdBanner banner;

	private static bool IsInterstisialsAdReady = false;

	protected void Awake() {
		//AdMob Banner & Interstitials
		AndroidAdMobController.instance.Init("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX");
		AndroidAdMobController.instance.SetInterstisialsUnitID("ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY");	

		
		AndroidAdMobController.instance.addEventListener("on_interstitial_ad_loaded",    OnInterstisialsLoaded);
		AndroidAdMobController.instance.addEventListener("on_interstitial_ad_opened", OnInterstisialsOpen);
		
			
		AndroidAdMobController.instance.AddKeyword("game");
		AndroidAdMobController.instance.AddKeyword("unity");
		AndroidAdMobController.instance.AddKeyword("pirate");
		
		AndroidAdMobController.instance.TagForChildDirectedTreatment(false);

		banner = AndroidAdMobController.instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
		banner.ShowOnLoad = false;
		
		PrepareInterstitial();
	}
	
	public static void PrepareInterstitial() {
		// This skips the load request while an interstitial is already loaded, so repeated calls
		// don't reload it.
		if(!IsInterstisialsAdReady) {
			AndroidAdMobController.instance.LoadInterstitialAd();
		}
	}
	
//---------------------------This section for if ad successfully loads-----------------------------//	
	void OnInterstisialsLoaded() {
		IsInterstisialsAdReady = true;
	}
	
	void OnInterstisialsOpen() {
		IsInterstisialsAdReady = false;
	}
	
//-------------------------------------------------------------------------------------------------//	
	protected void Start()
	{
		DontDestroyOnLoad(gameObject);
	}


	public static void ShowTitleBanner()
	{
		try {
			Debug.Log("ShowTitleBanner called");
			// The banner is shown only in scene 1, but the call is still counted.
			if (Application.loadedLevel == 1)
			{
				banner.Show();
			}
			// If banner has not been set in Awake, it is null, and the exception is caught and
			// ignored below.
			_titleShowCount++; 
		} catch(System.Exception) {
			// swallow the exception so game doesn't die 
		}
	}
	
	public static void HideTitleBanner()
	{
		try {
			Debug.Log("HideTitleBanner called");
			banner.Hide();
			// The count is never reset here, so once three shows have been counted, every later
			// hide also refreshes the banner.
			if (_titleShowCount >= _titleRefreshLimit)
				banner.Refresh();
		} catch(System.Exception) {
			// this is so the game doesn't die 
		}
	}
	
	public static void ShowInterstitial()
	{
		Debug.Log("ShowInterstitial called");
		// The counter goes up before the test. With _maxAttempts at 4, calls one to three each
		// pass with a 1/3 chance, and the fourth call always passes.
		if (++_interstitialAttempts >= _maxAttempts || (Random.Range(0f,1f) < 1f/(_maxAttempts-1)))
		{ 
			if(IsInterstisialsAdReady) {
				AndroidAdMobController.instance.ShowInterstitialAd();
				// The counter is reset only when an ad is actually shown. If the ad was not ready,
				// later calls stay at or above the limit and keep trying.
				_interstitialAttempts = 0; 
			}
			else
			{
				Debug.Log("ShowInterstitial Failed, ad not ready");
			}
		}
	}
	
}
