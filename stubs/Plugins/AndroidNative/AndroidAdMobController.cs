// Stand-in for the Android native plug-in's AndroidAdMobController: the ad service is not rebuilt; each
// request is one log line, and no ad is loaded or shown.
using UnityEngine;

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController> {
	void Request(string request) {
		Debug.Log("Ads: " + request);
	}

	public void Init(string bannersUnitId) {
		Request("Init " + bannersUnitId);
	}

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) {
		Request("CreateAdBanner " + anchor + " " + size);
		return new GoogleMobileAdBanner();
	}

	public void SetInterstisialsUnitID(string interstisialsUnitId) {
		Request("SetInterstisialsUnitID " + interstisialsUnitId);
	}

	public void AddKeyword(string keyword) {
		Request("AddKeyword " + keyword);
	}

	public void LoadInterstitialAd() {
		Request("LoadInterstitialAd");
	}

	public void ShowInterstitialAd() {
		Request("ShowInterstitialAd");
	}
}
