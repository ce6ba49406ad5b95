/*
 * Sends the player to the tutorial scene. Help first stores total play time if a GameMaster is
 * found and playing. With a RefreshController assigned, it hands LoadTutorial to that controller
 * as its action and shows a Japanese or English warning; without one it calls LoadTutorial at
 * once. LoadTutorial deletes the saved game and loads "tutorial" after 0.3 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HelpController : MonoBehaviour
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

    public void Help()
    {
        // プレイ中ならプレイ時間を保存する
        GameMaster gm = FindObjectOfType<GameMaster>();
        if (gm)
        {
            if (gm.isPlaying)
            {
                gm.SaveTotalPlayTime();
            }
        }

        //メッセージが設定されていたらメッセージを出す
        if (rc)
        {
            // LoadTutorial is stored as the dialog's action instead of being called here, so the
            // saved game is kept until that action runs.
            rc.refreshEvent = LoadTutorial;

            if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                rc.SetTempMessage("現在のゲームがリセットしてTutorial画面に遷移します。よろしいですか？");
            }
            else
            {
                rc.SetTempMessage("This game will be reset. And move to the tutorial screen. Is it OK ?");
            }
            rc.gameObject.SetActive(true);
        }
        else
        {
            LoadTutorial();
        }
    }

    void LoadTutorial()
    {
        if (PlayerPrefs.HasKey("Save"))
        {
            PlayerPrefs.DeleteKey("Save");
        }

        StartCoroutine(WaitExecute());
    }

    IEnumerator WaitExecute()
    {
        yield return new WaitForSeconds(0.3f);
        SceneManager.LoadScene("tutorial");
    }
}
