using UnityEngine;

/// <summary>
/// Scene object for the IronSource SDK: starts it, remembers whether the player may use the
/// offerwall, and receives the SDK's rewarded video callbacks (sent to it by name).
/// </summary>
public class IronSourceObjectScript : MonoBehaviour
{
    private const string APP_KEY = "IRONSOURCE_ANDROID_APP_KEY";

    public static bool isOfferwallEligible;

    private void Start()
    {
        IronSource.Agent.init(APP_KEY);
    }

    private void onRewardedVideoAdRewarded(string p_placement)
    {
        AdsController.OnAdRewarded();
    }

    private void onRewardedVideoAdClosed(string p_empty)
    {
        AdsController.OnAdClosed();
    }

    private void onRewardedVideoAdShowFailed(string p_error)
    {
        AdsController.OnAdFailed(p_error);
    }
}
