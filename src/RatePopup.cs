using System;
using static Struts;

/// <summary>
/// Asks the player to rate the game: whether they enjoy it, then a store rating (yes) or feedback
/// (no). The answer is kept in GameData.RateStatus; rating or giving feedback stops the prompts.
/// </summary>
public class RatePopup : ChoicePopup
{
    public RatePopup()
    {
        Setup("UI_POPUP/RATE_ENJOY_TITLE", "UI_POPUP/RATE_ENJOY_BODY",
            new[] { "UI_POPUP/RESPONSE_YES", "UI_POPUP/RESPONSE_NO" },
            new Action[] { AskRating, AskFeedback });
    }

    private void AskRating()
    {
        Setup("UI_POPUP/RATE_TITLE", "UI_POPUP/RATE_BODY",
            new[] { "UI_POPUP/RESPONSE_RATE", "UI_POPUP/RESPONSE_NOTNOW" },
            new Action[] { () => Answer(RatePopUp.HasRated, GameData.OpenAppStore), () => Answer(RatePopUp.PendingFiveStar, null) });
    }

    private void AskFeedback()
    {
        Setup("UI_POPUP/FEEDBACK_TITLE", "UI_POPUP/FEEDBACK_BODY",
            new[] { "UI_POPUP/RESPONSE_YES", "UI_POPUP/RESPONSE_NO" },
            new Action[] { () => Answer(RatePopUp.FeedbackYes, () => URLController.OpenURL(GameData.FeedbackURL())), () => Answer(RatePopUp.FeedbackNo, null) });
    }

    protected override void OnDismiss()
    {
        Answer(RatePopUp.NotNow, null);
    }

    private static void Answer(RatePopUp p_status, Action p_open)
    {
        GameData.RateStatus = p_status;
        GameData.ratePopUpDayOfYear = UnbiasedTime.Instance.UtcNow().DayOfYear;
        if (null != p_open)
        {
            GameData.rateDisabled = true;
            p_open();
        }
        Analytics.LogRating(p_status.ToString());
    }
}
