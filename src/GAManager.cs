/*
 * Sends Firebase Analytics events for play, high score, ranking view, salvation, tutorial
 * completion and sharing. Each event carries counters read from PlayerPrefs, and the play,
 * high-score and salvation events also carry the static GameMaster.colCount. Start records the
 * active scene name as the current screen.
 */
using UnityEngine;
using Firebase.Analytics;
using UnityEngine.SceneManagement;

public class GAManager : MonoBehaviour {

	
	// Use this for initialization
	void Start () {
		Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen (SceneManager.GetActiveScene ().name, SceneManager.GetActiveScene ().name);
	}
	/// <summary>
	/// Play_Time is the stored PlayTime divided by 60 and floored, so 185 becomes 3. The score goes
	/// under the standard post-score parameter name.
	/// </summary>
	public void GaPlayLog(int point){
		Parameter[] para = {
			new Parameter("Columns_Count",GameMaster.colCount),
			new Parameter("Play_Count",PlayerPrefs.GetInt("PlayCount",0)),
			new Parameter("Play_Time",Mathf.Floor(PlayerPrefs.GetFloat("PlayTime",0f)/60)),
			new Parameter(FirebaseAnalytics.EventPostScore,point)
		};
		Firebase.Analytics.FirebaseAnalytics.LogEvent ("Play", para);
	}

	/// <summary>
	/// The score sent is the stored HighScore rather than an argument, so that value needs to be
	/// saved before this call.
	/// </summary>
	public void GaHighScoreLog(int maxPlayerLevel, int maxEnemyLevel){
		Parameter[] para = {
			new Parameter("Columns_Count",GameMaster.colCount),
			new Parameter("Play_Count",PlayerPrefs.GetInt("PlayCount",0)),
			new Parameter("Max_Player_Level",maxPlayerLevel),
			new Parameter("Max_Enemy_Level",maxEnemyLevel),
			new Parameter(FirebaseAnalytics.ParameterScore,PlayerPrefs.GetInt("HighScore",0))
		};
		Firebase.Analytics.FirebaseAnalytics.LogEvent ("HighScore", para);
	}

	public void GaRankingViewLog(){
		Parameter[] para = {
			new Parameter("Play_Count",PlayerPrefs.GetInt("PlayCount",0)),
			new Parameter("Play_Time",Mathf.Floor(PlayerPrefs.GetFloat("PlayTime",0f)/60))
		};
		Firebase.Analytics.FirebaseAnalytics.LogEvent ("RankingView", para);
	}

	public void GaSalvationLog(int point){
		Parameter[] para = {
			new Parameter("Columns_Count",GameMaster.colCount),
			new Parameter("Play_Count",PlayerPrefs.GetInt("PlayCount",0)),
			new Parameter(FirebaseAnalytics.ParameterScore,point)
		};
		Firebase.Analytics.FirebaseAnalytics.LogEvent ("Salvation", para);
	}

	public void GaTutorialLog(){
		Parameter[] para = {
			new Parameter("Play_Count",PlayerPrefs.GetInt("PlayCount",0))
		};
		Firebase.Analytics.FirebaseAnalytics.LogEvent (FirebaseAnalytics.EventTutorialComplete, para);
	}

	/// <summary>
	/// The system language is logged as its enum name, for example "Japanese".
	/// </summary>
	public void GaShareLog(){
		Parameter[] para = {
			new Parameter("Langage",Application.systemLanguage.ToString()),
			new Parameter("Play_Count",PlayerPrefs.GetInt("PlayCount",0))
		};
		Firebase.Analytics.FirebaseAnalytics.LogEvent (FirebaseAnalytics.EventShare, para);
	}
}
