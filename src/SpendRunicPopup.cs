using System;

/// <summary>
/// IMGUI popup that asks the player to confirm spending runic on an item, then runs the callback.
/// </summary>
public class SpendRunicPopup : PopupView
{
    public SpendRunicPopup(string itemName, int runicCost, Action onConfirm, bool backToRoot = true)
    {
        throw new NotImplementedException();
    }

    public override void DrawView()
    {
        throw new NotImplementedException();
    }
}
