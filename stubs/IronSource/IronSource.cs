// Stand-in for the IronSource ads and offerwall SDK (IronSource.Agent): no ad network is reached, no
// rewarded video and no offerwall is ever available, so showing one does nothing and no callback
// comes back. Each call is recorded by name in IronSource.Calls; PlayerLoop.Reset clears it.
using System.Collections.Generic;
using UnityEngine;

public class IronSource
{
    private static readonly IronSource s_Agent = new IronSource();

    public static readonly List<string> Calls = new List<string>();

    static IronSource()
    {
        PlayerLoop.Cleared += Calls.Clear;
    }

    public static IronSource Agent
    {
        get { return s_Agent; }
    }

    public void init(string appKey)
    {
        Calls.Add("init " + appKey);
    }

    public bool isRewardedVideoAvailable()
    {
        return false;
    }

    public void showRewardedVideo(string placementName)
    {
        Calls.Add("showRewardedVideo " + placementName);
    }

    public bool isOfferwallAvailable()
    {
        return false;
    }

    public void showOfferwall()
    {
        Calls.Add("showOfferwall");
    }

    public void validateIntegration()
    {
        Calls.Add("validateIntegration");
    }
}
