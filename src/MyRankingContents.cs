using System;
using UnityEngine;

/// <summary>
/// The player's own ranking entry.
/// </summary>
[Serializable]
public class MyRanking
{
	[SerializeField]
	public int score;

	public int GetScore()
	{
		return score;
	}
}

/// <summary>
/// Keeps the player's own ranking entry in PlayerPrefs "MyRankContents"; no ranking server is
/// called.
/// </summary>
public class MyRankingContents {

	public MyRanking GetMyRanking()
	{
		string json = PlayerPrefs.GetString (Const.prefMyRankContents, string.Empty);
		if (json == string.Empty) {
			return new MyRanking ();
		}
		return JsonUtility.FromJson<MyRanking> (json);
	}

	public void SaveScore(int score)
	{
		MyRanking ranking = GetMyRanking ();
		ranking.score = score;
		PlayerPrefs.SetString (Const.prefMyRankContents, JsonUtility.ToJson (ranking));
	}
}
