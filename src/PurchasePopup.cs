/*
 * Starts with a pending message and no state, so no OK button is drawn until SetState runs, while
 * a tap outside the panel closes it at any time. Success and Failed rewrite the message in place.
 * The two network states close this popup and open a PurchaseRetryPopup as an overlay.
 */
using I2.Loc;
using UnityEngine;

/// <summary>
/// Popup shown while an in-app purchase goes through, then its outcome. A purchase that could not
/// be checked (no network, or the store asks again) hands over to PurchaseRetryPopup. A tap
/// outside closes it.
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

    /// <summary>
    /// Null while the purchase is pending; DrawView draws the OK button only once this is set.
    /// </summary>
    public PurchasePopupStates? state;
    public string message;
    public Rect okButton;

    private Struts.IAP m_iap;
    private Rect m_messageRect;
    private GUIStyle m_style = new GUIStyle { alignment = TextAnchor.MiddleCenter, wordWrap = true };

    public PurchasePopup(Struts.IAP p_iap)
    {
        m_iap = p_iap;
        float x = Screen.width * 0.1f, y = Screen.height * 0.35f, w = Screen.width * 0.8f, h = Screen.height * 0.3f;
        m_messageRect = new Rect(x, y, w, h * 0.7f);
        okButton = new Rect(x + w * 0.3f, y + h * 0.75f, w * 0.4f, h * 0.2f);
        // The outside rects come from the whole panel, so taps on the message or on the OK area do
        // not count as outside.
        CalcOutsideRects(new Rect(x, y, w, h));
        message = ScriptLocalization.Get("UI_POPUP/PURCHASE_PENDING");
    }

    public void SetState(PurchasePopupStates p_state)
    {
        state = p_state;
        switch (p_state)
        {
            case PurchasePopupStates.Success:
                message = ScriptLocalization.Get("UI_POPUP/PURCHASE_SUCCESS") + " +" + Struts.RunicRewardForIAP(m_iap);
                break;
            case PurchasePopupStates.Failed:
                message = ScriptLocalization.Get("UI_POPUP/PURCHASE_FAILED");
                AudioManager.Play(ResourceManager.AudioLabel.GenericError);
                break;
            default:
                // FailedNetwork and ShowRetry end up here, and the retry popup is shown now
                // instead of being queued.
                popUpComplete = true;
                ResourceManager.PopupViewController.ShowPopup(new PurchaseRetryPopup(m_iap), true);
                break;
        }
    }

    public override void DrawView()
    {
        GUI.Label(m_messageRect, message, m_style);
        if ((null != state && GUI.Button(okButton, "OK")) || ButtonOutsideRects())
        {
            popUpComplete = true;
        }
    }
}
