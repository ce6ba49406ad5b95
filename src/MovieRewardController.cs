/*
 * Plays a rewarded video and runs the caller's rewardExecute delegate only after the video reports
 * completion. PlayMovie stops the music and asks the ad manager to show the video. The ad
 * manager's finish, failure, close and timeout callbacks route here, and closing resumes the music
 * half a second later. In the Windows editor no ad is shown: PlayMovie marks the video finished
 * and closes at once, so the reward path can still be exercised.
 */
using Firebase.Analytics;
using UnityEngine;
using System.Collections;

public class MovieRewardController : MonoBehaviour
{
    public delegate void RewardExecute();
    /// <summary>
    /// Set by MovieFinished and used on close to decide whether the reward runs.
    /// </summary>
    private bool isFinished;
    /// <summary>
    /// Blocks a second PlayMovie while one is pending.
    /// </summary>
    private bool isLoading;

    public RewardExecute rewardExecute;

	void Awake ()
    {
        isLoading = false;
        // The callbacks are hooked only outside the Windows editor, where the ad manager is used.
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            GoogleMobileAdManager.AdMovieRewardPlayingEvent = MovieFinished;
            GoogleMobileAdManager.AdMovieRewardFailedEvent = MovieFailed;
            GoogleMobileAdManager.AdMovieRewardClosedEvent = MovieClosed;
            GoogleMobileAdManager.AdMovieRewardTimeOutEvent = MovieTimeOut;
        }
    }

    /// <summary>
    /// A timeout resumes the music and releases isLoading but grants no reward.
    /// </summary>
    private void MovieTimeOut()
    {
        isLoading = false;
        if (FindObjectOfType<BgmController>())
        {
            FindObjectOfType<BgmController>().playMusic();
        }
    }

    private void MovieFinished()
    {
        isFinished = true;
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            MovieClosed();
        }
    }

    private void MovieFailed()
    {
        MovieClosed();
    }

    private void MovieClosed()
    {
        StartCoroutine(MovieClosedExecute());
    }

    private IEnumerator MovieClosedExecute()
    {
        yield return new WaitForSeconds(0.5f);
        if (FindObjectOfType<BgmController>())
        {
            FindObjectOfType<BgmController>().playMusic();
        }
        // isLoading is cleared on every close, with a reward or without one, so a later PlayMovie
        // can play again.
        isLoading = false;
        if (isFinished)
        {
            // rewardExecute must be assigned before PlayMovie. It is cleared after one call, so
            // each reward needs a fresh assignment.
            rewardExecute();
            isFinished = false;
            rewardExecute = null;
        }
    }

    public void PlayMovie()
    {
        if (isLoading)
            return;
        isLoading = true;

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            MovieFinished();
        }
        else
        {
            StartCoroutine(MoviePlay());
        }
    }

    private IEnumerator MoviePlay()
    {
        if (FindObjectOfType<BgmController>())
        {
            FindObjectOfType<BgmController>().stopMusic();
        }
        // Short pause after stopping the music before the ad is requested.
        yield return new WaitForSeconds(0.3f);
        FindObjectOfType<GoogleMobileAdManager>().ShowAdRewardMovie();
    }
}
