using System;

/// <summary>
/// Shows rewarded ads for the game's placements and reports how each one ended.
/// </summary>
public static class AdsController
{
    public enum AdPlacements
    {
        ChestIncreaser,
        FurnaceBoost
    }

    public static event Action<AdPlacements> AdCompletedEvent;
    public static event Action AdClosedEvent;
    public static event Action AdFailedEvent;

    public static bool IsAdReady(AdPlacements placement)
    {
        throw new NotImplementedException();
    }

    public static void ShowAdForPlacement(AdPlacements placement)
    {
        throw new NotImplementedException();
    }
}
