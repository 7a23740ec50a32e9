/*
 * Shows a Chartboost interstitial on Start unless BlockNextAd set the static flag.
 */
using UnityEngine;
using ChartboostSDK;

public class GarageAds : MonoBehaviour {

	public static bool BlockAd;

	// Use this for initialization
	void Start () {
		if(!BlockAd) {
			Chartboost.showInterstitial(CBLocation.Default);
		}else{
			// Clearing the flag here makes one block skip only a single ad.
			BlockAd = false;
		}
	}

	public void BlockNextAd() {
		BlockAd = true;
	}
}
