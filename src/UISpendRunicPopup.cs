using System;

/// <summary>
/// uGUI screen ("SpendRunicPopup") that asks the player to confirm a runic purchase, then runs the
/// callback.
/// </summary>
public class UISpendRunicPopup : UIScreenManager.UIScreen
{
    public void SetSpendRunicPopup(string title, string body, string itemName, string confirmText, string cancelText, int runicCost, Action onConfirm)
    {
        throw new NotImplementedException();
    }
}
