using System;

/// <summary>
/// Asks the player to rate the game.
/// </summary>
public class RatePopup : PopupView
{
    public override void DrawView()
    {
        throw new NotImplementedException();
    }
}
