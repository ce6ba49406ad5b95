/*
 * Handles the Android back key and app pause. Back runs a registered escapeEvent if one is set;
 * otherwise it quits on scene 0 or returns to the title scene, going through the refresh overlay
 * when rc is set. Pausing schedules a local reminder notification; resuming cancels all
 * notifications and may show an interstitial.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainController : MonoBehaviour {

	public static int showCount;



	public delegate void EscapeEvent ();
	public EscapeEvent escapeEvent = null;
	public RefreshController rc;

	private bool isEscape = false;

	public static bool insteOK = true;
	// Use this for initialization
	void Awake () {
		UniLocalNotification.Initialize ();
	}

	void Start(){
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKey (KeyCode.Escape) == true) {
				// GetKey stays true while the key is held, so isEscape makes each press act only
				// once until the key is released.
				if (isEscape == false) {
					isEscape = true;



					if (escapeEvent == null) {
						if (SceneManager.GetActiveScene ().buildIndex == 0) {
							Application.Quit ();
						} else {
							if(rc){
							rc.refreshEvent = LoadTitle;
							rc.gameObject.SetActive (true);
							}else{
								LoadTitle();
							}
						}
					} else {
						escapeEvent ();
					}
				}
			} else {
				isEscape = false;
			}
		}
	}


	void LoadTitle(){
		SceneManager.LoadScene (0);
	}

	void OnApplicationPause(bool pause)
	{
		if (pause) {
			//3日後
			int count = 60 * 60 * 24 * 3;

			if (System.DateTime.Now.Hour>7 && System.DateTime.Now.Hour < 10) {
			} else {
				int day = 0;
				if (System.DateTime.Now.Hour <= 7) {
					day = 0;
				} else {
					day = 1;
				}
				// Outside 8:00–9:59 the reminder is moved to the next 8:00. Paused at 22:30, the
				// target is tomorrow at 8:00, which adds 9h30m (34200 s) to the base 259200
				// seconds.
				System.TimeSpan t = new System.DateTime (System.DateTime.Now.AddDays (day).Year, System.DateTime.Now.AddDays (day).Month, System.DateTime.Now.AddDays (day).Day,8, 0, 0) - System.DateTime.Now;
				count += t.Hours * 3600 + t.Minutes * 60 + t.Seconds;


			}
			string text = string.Empty;

			if (Application.systemLanguage == SystemLanguage.Japanese) {
				text = "リフレッシュに美味しいパズルはいかが？";
			} else {
				text = "How about sweets puzzle for refreshing ?";
			}

			//指定時間後に通知を実行
			UniLocalNotification.Register (
				count,
				text
				,"Sweets Carnival"
			);
		} else {
			//リワードクリア後はインスタンスおｋ
			if (insteOK) {
				// The first resume only increments showCount, and later resumes show an
				// interstitial. When insteOK is false, one resume is skipped and the flag is set
				// back to true.
				if (showCount == 0) {
					showCount++;
				} else {
					GoogleMobileAdManager.ShowInterstitial ();
				}
			}else{
				insteOK = true;
			}


			//通知済み情報を全消去

			UniLocalNotification.CancelAll ();
		}
	}
}
