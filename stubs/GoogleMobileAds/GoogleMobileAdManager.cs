// Stand-in for the ad service the scenes hold: no ad is shown. An interstitial closes at once and a
// rewarded movie always plays to its end; each is printed.
using System;
using UnityEngine;

public class GoogleMobileAdManager : MonoBehaviour
{
    public static Action interstitialClosedEvent;
    public static Action AdMovieRewardPlayingEvent;
    public static Action AdMovieRewardFailedEvent;
    public static Action AdMovieRewardClosedEvent;
    public static Action AdMovieRewardTimeOutEvent;

    public bool bannerShown { get; private set; }

    public static bool IsInterstitialLoad() { return true; }

    public static void ShowInterstitial()
    {
        Console.WriteLine("[ads] interstitial shown and closed");
        if (interstitialClosedEvent != null) interstitialClosedEvent();
    }

    public void ShowAdRewardMovie()
    {
        Console.WriteLine("[ads] rewarded movie played to its end");
        if (AdMovieRewardPlayingEvent != null) AdMovieRewardPlayingEvent();
        if (AdMovieRewardClosedEvent != null) AdMovieRewardClosedEvent();
    }

    public void ShowBanner()
    {
        bannerShown = true;
        Console.WriteLine("[ads] banner shown");
    }

    public void HideBanner()
    {
        bannerShown = false;
        Console.WriteLine("[ads] banner hidden");
    }
}
