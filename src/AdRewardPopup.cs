using System;

/// <summary>
/// Shows the picks awarded for watching an ad or for sharing; they are earned when it closes.
/// </summary>
public class AdRewardPopup : ChoicePopup
{
    private double m_amount;

    public AdRewardPopup(bool fromAd, double amount)
    {
        m_amount = amount;
        Setup(fromAd ? "UI_POPUP/AD_REWARD_TITLE" : "UI_POPUP/SHARE_REWARD_TITLE", "+" + GUIUtil.SuffixifyDoubleWithComma(amount),
            new[] { "UI_POPUP/RESPONSE_COLLECT" }, new Action[] { OnDismiss });
    }

    protected override void OnDismiss()
    {
        GameData.EarnPicks(m_amount);
    }
}
