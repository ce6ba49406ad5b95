// Stand-in for the reward portal SDK: a count of unclaimed rewards, 0 at the start; opening the
// portal claims them.
using System;

public class RakutenReward
{
    static RakutenReward instance;

    /// <summary>Rewards earned and not claimed yet; a test may set it.</summary>
    public int unclaimedCount;

    public static RakutenReward GetInstance()
    {
        if (instance == null) instance = new RakutenReward();
        return instance;
    }

    public int GetUnclaimedCount() { return unclaimedCount; }

    public void OpenPortal()
    {
        Console.WriteLine("[portal] opened, " + unclaimedCount + " rewards claimed");
        unclaimedCount = 0;
    }
}
