using System;

/// <summary>
/// Shows the picks awarded for watching an ad or for sharing.
/// </summary>
public class AdRewardPopup : PopupView
{
    private bool m_fromAd;
    private double m_amount;

    public AdRewardPopup(bool fromAd, double amount)
    {
        m_fromAd = fromAd;
        m_amount = amount;
    }

    public override void DrawView()
    {
        throw new NotImplementedException();
    }
}
