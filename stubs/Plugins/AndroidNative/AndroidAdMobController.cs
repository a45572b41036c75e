// Stand-in for the Android native plug-in's AndroidAdMobController: the ad service is not rebuilt; each
// request is recorded in requests and no ad is loaded or shown.
using System.Collections.Generic;
using UnityEngine;

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController> {
	public List<string> requests = new List<string>();

	public void Init(string bannersUnitId) {
		requests.Add("Init " + bannersUnitId);
	}

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) {
		requests.Add("CreateAdBanner " + anchor + " " + size);
		return new GoogleMobileAdBanner();
	}

	public void SetInterstisialsUnitID(string interstisialsUnitId) {
		requests.Add("SetInterstisialsUnitID " + interstisialsUnitId);
	}

	public void AddKeyword(string keyword) {
		requests.Add("AddKeyword " + keyword);
	}

	public void LoadInterstitialAd() {
		requests.Add("LoadInterstitialAd");
	}

	public void ShowInterstitialAd() {
		requests.Add("ShowInterstitialAd");
	}
}
