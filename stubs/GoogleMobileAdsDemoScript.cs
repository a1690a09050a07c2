// Stand-in for the ad script: no ad network here. An interstitial is only logged, and no rewarded
// ad is ever watched, so isRewareded stays false.
using UnityEngine;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
	public static GoogleMobileAdsDemoScript instance;
	public bool isRewareded;

	void Awake ()
	{
		instance = this;
	}

	public void ShowInterstitial ()
	{
		Debug.Log ("ad: an interstitial would show here");
	}
}
