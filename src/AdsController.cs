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

    private static AdPlacements s_showing;

    public static bool IsAdReady(AdPlacements placement)
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }

    /// <summary>
    /// With no ad ready the player is told so and AdFailedEvent fires; otherwise the ad network's
    /// callbacks (IronSourceObjectScript) end it.
    /// </summary>
    public static void ShowAdForPlacement(AdPlacements placement)
    {
        Analytics.LogAdInitiated(placement.ToString());
        if (!IsAdReady(placement))
        {
            Analytics.LogAdFailure(placement.ToString(), "not_ready");
            UISimplePopup.CreatePopup("UI_POPUP/AD_UNAVAILABLE_TITLE", "UI_POPUP/AD_UNAVAILABLE_BODY");
            AdFailedEvent?.Invoke();
            return;
        }
        s_showing = placement;
        IronSource.Agent.showRewardedVideo(placement.ToString());
    }

    public static void OnAdRewarded()
    {
        RecordsController.IncrementRecord(Record.AdViews);
        Analytics.LogAdComplete(s_showing.ToString(), null);
        AdCompletedEvent?.Invoke(s_showing);
    }

    public static void OnAdClosed()
    {
        AdClosedEvent?.Invoke();
    }

    public static void OnAdFailed(string error)
    {
        Analytics.LogAdFailure(s_showing.ToString(), error);
        AdFailedEvent?.Invoke();
    }
}
