/*
 * Loads the scene named in the inspector when Load is called. For "title" it shows an interstitial
 * ad and lets the scene activate as soon as it is ready. For any other scene it spawns the loading
 * object and holds activation for half a second first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    public string sceneName;
    public GameObject loadingObj;

    private static int loadCount = 0;

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void Load ()
    {
        StartCoroutine("Loading");
    }

    IEnumerator Loading()
    {
        // これで裏で情報ロードしてくれるっぽい。
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);

        // タイトルに帰るときだけ広告をつける。
        if (sceneName == "title")
        {
            GoogleMobileAdManager.ShowInterstitial();
        }
        else
        {
            Instantiate(loadingObj);

            // async.isDoneでロードが完了したか取得できるので
            // allowSceneActivationをfalseにしてシーンのロードが完了しても遷移しないようにしておいて
            // ロードが完了したらfalseにするなどで遷移のタイミングを調整できます。
            async.allowSceneActivation = false;

            yield return new WaitForSeconds(0.5f);

            // シーンの遷移を許可する
            async.allowSceneActivation = true;
        }

        yield return async;
    }
}
