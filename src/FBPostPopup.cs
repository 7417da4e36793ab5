using System;

/// <summary>
/// Offers to post to Facebook.
/// </summary>
public class FBPostPopup : PopupView
{
    public override void DrawView()
    {
        throw new NotImplementedException();
    }
}
