using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Shows the IMGUI popups (PopupView) one after another, each after the one before completes.
/// </summary>
public class PopupViewController : MonoBehaviour
{
    public void ShowPopup(PopupView p_popup, bool p_showNow = false)
    {
        throw new NotImplementedException();
    }

    public void ShowPopupAfterDelay(PopupView p_popup, float p_delay)
    {
        throw new NotImplementedException();
    }

    public void ClearPopupType(Type p_type)
    {
        throw new NotImplementedException();
    }

    public Type CurrentPopupType()
    {
        throw new NotImplementedException();
    }

    public bool PopupActive()
    {
        throw new NotImplementedException();
    }

    public void SignalPurchasePopup(PurchasePopup.PurchasePopupStates p_state)
    {
        throw new NotImplementedException();
    }

    public void SignalPurchasePopup(PurchaseFailureReason p_reason)
    {
        throw new NotImplementedException();
    }
}
