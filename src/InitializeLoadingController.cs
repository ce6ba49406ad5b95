/*
 * Loads the "title" scene in the background as soon as this object starts, holding activation back
 * for half a second before allowing the switch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitializeLoadingController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Load();
    }

    public void Load ()
    {
        StartCoroutine("Loading");
    }

    IEnumerator Loading()
    {
        // これで裏で情報ロードしてくれるっぽい。
        AsyncOperation async = SceneManager.LoadSceneAsync("title");

        // async.isDoneでロードが完了したか取得できるので
        // allowSceneActivationをfalseにしてシーンのロードが完了しても遷移しないようにしておいて
        // ロードが完了したらfalseにするなどで遷移のタイミングを調整できます。
        async.allowSceneActivation = false;


        yield return new WaitForSeconds(0.5f);

        // シーンの遷移を許可する
        async.allowSceneActivation = true;

        // Yielding the operation keeps the coroutine running until the scene has finished
        // activating.
        yield return async;
    }
}
