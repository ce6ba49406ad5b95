/*
 * Returns to the title scene, either at once or through a RefreshController action as in the help
 * flow. LoadTitle starts a 0.3 second delayed load of "Title". In the same frame it deletes the
 * saved game, stores total play time when a GameMaster exists and shows an interstitial ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Home : MonoBehaviour
{
    public RefreshController rc;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void LoadHome()
    {
        if (rc)
        {
            rc.refreshEvent = LoadTitle;
            rc.gameObject.SetActive(true);
        }
        else
        {
            LoadTitle();
        }
    }

    // ゲーム中の戦績をリセットし、タイトル画面に戻る
    void LoadTitle()
    {
        // The coroutine only waits at this point, so every step below finishes before the scene
        // changes.
        StartCoroutine(WaitExecute());

        if (PlayerPrefs.HasKey("Save"))
        {
            PlayerPrefs.DeleteKey("Save");
        }

        // プレイ時間を保存する
        GameMaster gm = FindObjectOfType<GameMaster>();
        if (gm)
        {
            gm.SaveTotalPlayTime();
        }

        // Interstitial広告を表示
        GoogleMobileAdManager.ShowInterstitial();
    }

    // タイトル画面に戻る際の待機処理
    IEnumerator WaitExecute()
    {
        yield return new WaitForSeconds(0.3f);
        SceneManager.LoadScene("Title");
    }
}
