/*
 * Collects the PlayerPrefs key strings and the ranking database names shared across the game's
 * classes, so every reader and writer of a saved value uses the same text. Changing a key's text
 * leaves values already saved under the old text unreachable.
 */
using UnityEngine;
using SocialConnector;

public class Const {

    /// <summary>
    /// BgmController writes 1 under this key on first run, meaning full volume.
    /// </summary>
    public const string prefBgmVolume = "BgmVolume";
	public const string prefMode = "Mode";
	public const string prefColCount = "ColCount";
	public const string prefHighScore = "HighScore";
	/// <summary>
	/// チュートリアルをしたかどうか。しないと１になる。
	/// </summary>
	public const string prefTutorial = "Tutorial";
	/// <summary>
	/// 今までのプレイ回数。0=チュートリアル出来ていない、1=初めてプレイ、
	/// </summary>
	public const string prefPlayCount = "PlayCount";
	public const string prefTotalPlayTime = "PlayTime";
	public const string prefSave = "Save";
	public const string prefChanceUseCount = "ChanceUseCount";
	public const string prefSalvationCount = "SalvationCount";
	public const string prefTotalScore = "TotalScore";
	public const string prefMaxPlayerLevel = "MaxPlayerLevel";
	public const string prefMaxEnemyLevel = "MaxEnemyLevel";
    public const string prefInventory = "Inventory";
    /// <summary>
    /// Key for the coin balance that CoinMaster caches and updates.
    /// </summary>
    public const string prefCoinCount = "Coin";
    public const string prefMovieTime = "MovieTime";
    public const string prefNoAds = "NoAds";
    /// <summary>
    /// 動画報酬をもらったかどうか
    /// </summary>
    public const string prefGetReward = "GetReward";
    public const string prefPlayMovieCount = "PlayMovieCount";
    public const string prefRankingId = "RankingId"; // DBに保存したID
    public const string prefMyRankContents = "MyRankContents"; // ランキング取得時に上位50位までのデータを保存する
    public const string prefSelectedRankingMode = "SelectedRankingMode"; // 表示しているランキングの難易度設定を保存
    public const string prefPlayStoryNo = "PlayStoryNo"; // 一番最後にプレイしたストーリー
    public const string prefPlayStoryCount = "PlayStoryCount";

    /// <summary>
    /// Each difficulty has its own database name, separate from the pref keys above.
    /// </summary>
    public const string rankingEasyDbName = "RankingEasy"; // イージーランキングの追加DB
    public const string rankingNormalDbName = "RankingNormal"; // ノーマルランキングの追加DB
    public const string rankingHardDbName = "RankingHard"; // ハードランキングの追加DB

    /// <summary>
    /// Same text as the literal key BackGroundController reads and writes, so both refer to the
    /// same saved item id.
    /// </summary>
    public const string prefBackGround = "BackGround";// 選んでいる背景

    public const string prefLastLogin = "LastLogin"; // 最後にログインした時間
	public const string prefLoginBonus = "LoginBonus";// ログインボーナス
	/// <summary>
	/// Declared here with the other keys, though no file shown reads it.
	/// </summary>
	public const string prefWarehouse = "Warehouse";

}
