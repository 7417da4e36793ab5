using I2.Loc;
using UnityEngine;

/// <summary>
/// Popup offering to retry an in-app purchase that could not be checked: the store still holds
/// the purchase, so buying again hands the same purchase back for validation.
/// </summary>
public class PurchaseRetryPopup : PopupView
{
    public Rect retryButton;
    public Rect cancelButton;

    private Struts.IAP m_iap;
    private Rect m_messageRect;
    private GUIStyle m_style = new GUIStyle { alignment = TextAnchor.MiddleCenter, wordWrap = true };

    public PurchaseRetryPopup(Struts.IAP p_iap)
    {
        m_iap = p_iap;
        float x = Screen.width * 0.1f, y = Screen.height * 0.35f, w = Screen.width * 0.8f, h = Screen.height * 0.3f;
        m_messageRect = new Rect(x, y, w, h * 0.7f);
        retryButton = new Rect(x + w * 0.55f, y + h * 0.75f, w * 0.4f, h * 0.2f);
        cancelButton = new Rect(x + w * 0.05f, y + h * 0.75f, w * 0.4f, h * 0.2f);
        popupJingle = ResourceManager.AudioLabel.GenericError;
    }

    public override void DrawView()
    {
        GUI.Label(m_messageRect, ScriptLocalization.Get("UI_POPUP/PURCHASE_RETRY"), m_style);
        if (GUI.Button(retryButton, "Retry"))
        {
            popUpComplete = true;
            IAPController.Purchase(m_iap);
        }
        if (GUI.Button(cancelButton, "Later"))
        {
            popUpComplete = true;
        }
    }
}
