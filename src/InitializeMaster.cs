/*
 * Chooses the first scene at startup and caps the frame rate at 30. It loads "tutorial" if the
 * Tutorial key has never been set, or "main" if a saved game exists. Otherwise it stays in the
 * current scene and sets the GetReward flag to 0. Each load spawns the loading object and delays
 * activation by half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitializeMaster : MonoBehaviour
{
    public GameObject loadingObj;

    private void Awake()
    {
        // ChangeFPS sets vSyncCount to 0 because Unity ignores targetFrameRate while vertical sync
        // is on.
        ChangeFPS(30);

        //チュートリアルが終わっていなかったら、チュートリアルに飛ばす
        if (!PlayerPrefs.HasKey("Tutorial"))
        {
            StartCoroutine(Loading("tutorial"));
        }
        //チュートリアルが終わっていたら
        else
        {
            // プレイデータがあったら直でロードする
            if (PlayerPrefs.HasKey("Save"))
            {
                StartCoroutine(Loading("main"));
            }
            else
            {
                PlayerPrefs.SetInt("GetReward", 0); // 0:報酬受け渡さない 1:受け渡す
            }
        }
    }

    // fps変更
    // @parm int fps 画面更新間隔
    protected void ChangeFPS(int fps)
    {
        // 垂直同期カウント
        QualitySettings.vSyncCount = 0;
        // アプリケーションのフレームレート
        Application.targetFrameRate = fps;
    }

    IEnumerator Loading(string sceneName)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);

        Instantiate(loadingObj);

        async.allowSceneActivation = false;
        yield return new WaitForSeconds(0.5f);
        async.allowSceneActivation = true;
        yield return async;
    }

    void Update()
    {

    }
}
