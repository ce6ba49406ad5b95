/*
 * Shares a screenshot together with a score message. It hides the banner and an optional panel,
 * captures the screen, then restores both. It then builds localized text with the current score
 * and a hashtag and, after one second, passes it with the image path to the social share call.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms.Impl;

public class ShareManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	private string imagePath {
		// Must name the same file that Share captures to.
		get { return Application.persistentDataPath + "/image.png"; }
	}

    public void PushShare(GameObject hidePanel = null)
    {
        if (FindObjectOfType<GoogleMobileAdManager>())
        {
            FindObjectOfType<GoogleMobileAdManager>().HideBanner();
        }

		StartCoroutine(Share(hidePanel));
    }

    private IEnumerator Share(GameObject hidePanel)
    {
        if(hidePanel)
        {
            hidePanel.SetActive(false);
        }
		Application.CaptureScreenshot("image.png");
		// The capture is taken at end of frame, so waiting here keeps the panel hidden until the
		// shot is taken.
		yield return new WaitForEndOfFrame();
        if (hidePanel)
        {
            hidePanel.SetActive(true);
        }

        if (FindObjectOfType<GoogleMobileAdManager>())
        {
            FindObjectOfType<GoogleMobileAdManager>().ShowBanner();
        }

		string message = string.Empty;
		if (Application.systemLanguage == SystemLanguage.Japanese)
		{
			message += "'妖怪合戦'";
		}
		else
		{
			message += "'Specter War'";
		}
		message += "\nScore:" + FindObjectOfType<GameMaster>().GetScore() + "";
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            message += "\n\n\n#妖怪合戦";
        }
        else
        {
            message += "\n\n\n#SpecterWar";
        }
		// This wait leaves time for the screenshot file to be written before it is shared.
		yield return new WaitForSeconds(1f);
		GAManager gam = FindObjectOfType<GAManager>();
		// Share logging is skipped when no GAManager is in the scene.
		if (gam != null) {
			gam.GaShareLog ();
		}
        SocialConnector.SocialConnector.Share(message, "https://play.google.com/store/apps/details?id=com.example.specterwar&referrer=utm_source%3DShare", imagePath); // ここでsnsConneractのshareを呼び出す
    }




}
