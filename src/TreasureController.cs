/*
 * Shows a treasure chest once an hour has passed since the saved MovieTime stamp. The chest opens
 * a panel that plays a rewarded movie and adds coins through CoinMaster when the reward callback
 * runs. Closing the panel or getting the reward starts a fade in Update, and the chest is hidden
 * at the end of it. Opening the panel saves a new stamp, which restarts the wait.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TreasureController : MonoBehaviour {

	public Image treasure;
	public GameObject openTreasurePanel;

	private float idleTime = 3600f; // 1 hour
	private float idleTimer = 0f;
	private bool isViewableMovie;
	private int getCoinCount = 100;

	public Text getText;

	private MovieRewardController mrc;

	private bool isFinished;

	private bool penetrate = false;
	private float penetrateTimer = 0f;

	// Use this for initialization
	void Awake () {

		treasure.gameObject.SetActive (false);
		openTreasurePanel.SetActive (false);

		mrc = FindObjectOfType<MovieRewardController> ();

		if (Application.systemLanguage == SystemLanguage.Japanese) {
			getText.text = "動画広告を見てると宝箱を開けられます。開けますか？";
		} else {
			getText.text = "By watching the movie you can open the treasure box.\nOpen ?";
		}

		// A missing MovieTime reads as 0, so the elapsed value is the whole current timestamp and
		// the chest shows on the first run. A stored -1 counts as no time passed.
		idleTimer = GetResumeTime ();
		if (idleTimer >= idleTime) {
			ViewableTreasure ();
		} else {
			UnViewableTreasure ();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		if (penetrate) {
			// Alpha falls by 1.3 per second, so the fade takes about 0.77 s. Alpha is set back to
			// 1 after hiding so the next showing is opaque.
			penetrateTimer += Time.deltaTime * 1.3f;

			var color = treasure.color;
			color.a = 1.0f - (penetrateTimer);
			treasure.color = color;

			if (penetrateTimer >= 1f) {
				penetrate = false;
				penetrateTimer = 0f;

				UnViewableTreasure ();

				color.a = 1.0f;
				treasure.color = color;
			}
		}
	}

	public void DispOpenTreasurePanel()
	{
		openTreasurePanel.SetActive (true);

		ResetTimer ();
	}

	public void PlayMovie()
	{
		// GetCoin is registered as the reward callback before the movie starts.
		mrc.rewardExecute = new MovieRewardController.RewardExecute (GetCoin);
		mrc.PlayMovie ();
	}

	public void Close()
	{
		openTreasurePanel.SetActive (false);
		penetrate = true;
	}

	private void ResetTimer()
	{
		idleTimer = 0f;

		SaveTime ();
	}

	private void ViewableTreasure()
	{
		treasure.gameObject.SetActive (true);
		isViewableMovie = true;
	}

	private void UnViewableTreasure()
	{
		treasure.gameObject.SetActive (false);
		isViewableMovie = false;
	}


	private void GetCoin()
	{
		openTreasurePanel.SetActive (false);

		FindObjectOfType<CoinMaster> ().AddCoin (getCoinCount);
		penetrate = true;

		UnViewableTreasure ();
	}

	private void SaveTime()
	{
		PlayerPrefs.SetString ("MovieTime", TimeUtil.GetUnixTime(DateTime.Now).ToString());
	}

	private long GetResumeTime()
	{
		long lastTime = long.Parse (PlayerPrefs.GetString ("MovieTime", "0"));
		return (lastTime == -1) ? 0 : TimeUtil.GetUnixTime (DateTime.Now) - lastTime;
	}
}
