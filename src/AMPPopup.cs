using System;

/// <summary>
/// Asks the player to enter an AMP code.
/// </summary>
public class AMPPopup : PopupView
{
    public override void DrawView()
    {
        throw new NotImplementedException();
    }
}
