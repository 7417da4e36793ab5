using System;

/// <summary>
/// Offers to post a screenshot with the share caption to Facebook.
/// </summary>
public class FBPostPopup : ChoicePopup
{
    public FBPostPopup()
    {
        Setup("UI_POPUP/FACEBOOK_POST_TITLE", "UI_POPUP/FACEBOOK_POST_BODY",
            new[] { "UI_POPUP/RESPONSE_POST", "UI_POPUP/RESPONSE_CANCEL" },
            new Action[] { () => GameLogic.Instance.StartCoroutine(SocialEvent.CallFBPhotoAPI()), () => { } });
    }
}
