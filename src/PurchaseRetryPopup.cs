using System;

/// <summary>
/// Popup offering to retry the validation of an in-app purchase.
/// </summary>
public class PurchaseRetryPopup : PopupView
{
    private Struts.IAP m_iap;

    public PurchaseRetryPopup(Struts.IAP p_iap)
    {
        m_iap = p_iap;
    }

    public override void DrawView()
    {
        throw new NotImplementedException();
    }
}
