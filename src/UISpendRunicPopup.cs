using System;
using UnityEngine.UI;

/// <summary>
/// uGUI screen ("SpendRunicPopup") that asks the player to confirm a runic purchase; confirming
/// spends the runic and runs the callback, or tells the player the runic is short.
/// </summary>
public class UISpendRunicPopup : UIScreenManager.UIScreen
{
    public Text titleText;
    public Text bodyText;
    public Text confirmText;
    public Text cancelText;

    private string m_itemName;
    private int m_runicCost;
    private Action m_onConfirm;

    public void SetSpendRunicPopup(string title, string body, string itemName, string confirmText, string cancelText, int runicCost, Action onConfirm)
    {
        titleText.text = title;
        bodyText.text = body;
        this.confirmText.text = confirmText;
        this.cancelText.text = cancelText;
        m_itemName = itemName;
        m_runicCost = runicCost;
        m_onConfirm = onConfirm;
    }

    public void OnConfirmButton()
    {
        RemoveSelf();
        if (RunicDust.Spend(m_runicCost, m_itemName))
        {
            m_onConfirm();
        }
        else
        {
            UISimplePopup.CreatePopup("UI_POPUP/NOT_ENOUGH_RUNIC_TITLE", "UI_POPUP/NOT_ENOUGH_RUNIC_BODY");
        }
    }

    public void OnCancelButton()
    {
        RemoveSelf();
    }
}
