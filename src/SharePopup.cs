using System;

/// <summary>
/// Lets the player share the game.
/// </summary>
public class SharePopup : PopupView
{
    public override void DrawView()
    {
        throw new NotImplementedException();
    }
}
