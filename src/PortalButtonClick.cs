/*
 * Drives a reward portal button that is shown only when the system language is Japanese. It keeps
 * a badge in sync with the unclaimed reward count. A click waits, shows an interstitial unless
 * "NoAds" is set, and opens the portal once the ad closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PortalButtonClick : MonoBehaviour {

	public GameObject badge;
	public Text badgeText;

	private bool isClick = false;

	private int preBadgeCount;

	// Use this for initialization
	private void Awake () {
		if (Application.systemLanguage != SystemLanguage.Japanese) {
			gameObject.SetActive (false);
			return;
		}
	
		int unclaimed = RakutenReward.GetInstance().GetUnclaimedCount();

		DispBadge(unclaimed);
	}

	private void Start() {
	}
	
	// Update is called once per frame
	void Update () {
		// The count is polled every frame, and the badge is redrawn only when the count changes.
		if(!gameObject.activeSelf){ return; }


		int unclaimed = RakutenReward.GetInstance().GetUnclaimedCount();

		if(preBadgeCount != unclaimed)
		{
			DispBadge(unclaimed);
		}
	}


	void DispBadge(int badgeCount){

		preBadgeCount = badgeCount;

		if (badgeCount > 0) {
			if(badgeCount > 99){
				badgeText.text = "99+";
			}else{
				badgeText.text = badgeCount.ToString();
			}
			badge.SetActive (true);
		} else {
			badge.SetActive (false);
		}
	}

	public void click()
	{
		// isClick blocks repeat clicks until ShowRakuten runs.
		if(!isClick){
			isClick = true;
			StartCoroutine(ShowInterstitial(2f));
		}
	}


	IEnumerator ShowInterstitial(float t){
		yield return new WaitForSeconds(t);

		if(!PlayerPrefs.HasKey("NoAds"))
		{
			if (GoogleMobileAdManager.IsInterstitialLoad()) {
				GoogleMobileAdManager.interstitialClosedEvent = ShowRakuten;
				GoogleMobileAdManager.ShowInterstitial ();
			} else {
				// If no ad is loaded yet, the check retries every two seconds with no limit.
				StartCoroutine (ShowInterstitial(2f));
			}
		}else{
			ShowRakuten();
		}
	}

	IEnumerator INTERNAL_ShowRakuten(){
		yield return new WaitForSeconds(0.5f);

		GoogleMobileAdManager gma = FindObjectOfType<GoogleMobileAdManager>();
		if(gma){ 
			gma.ShowBanner();
		}
		
		RakutenReward.GetInstance().OpenPortal();
	}

	public void ShowRakuten(){
		// The isClick guard opens the portal once per click even if this is called twice. Clearing
		// the close callback stops later ads from reopening it.
		if (isClick) {
			isClick = false;
			GoogleMobileAdManager.interstitialClosedEvent = null;
			StartCoroutine(INTERNAL_ShowRakuten());
		}
	}
}
