using System;

/// <summary>
/// Popup shown while an in-app purchase goes through, then its outcome.
/// </summary>
public class PurchasePopup : PopupView
{
    public enum PurchasePopupStates
    {
        Success,
        Failed,
        FailedNetwork,
        ShowRetry
    }

    private Struts.IAP m_iap;

    public PurchasePopup(Struts.IAP p_iap)
    {
        m_iap = p_iap;
    }

    public override void DrawView()
    {
        throw new NotImplementedException();
    }
}
