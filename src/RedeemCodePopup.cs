using System;

/// <summary>
/// Takes a code from the player and redeems it.
/// </summary>
public class RedeemCodePopup : PopupView
{
    public override void DrawView()
    {
        throw new NotImplementedException();
    }
}
