using System;

/// <summary>
/// IMGUI popup describing a pickaxe and its power.
/// </summary>
public class PickaxeInfoPopup : PopupView
{
    public PickaxeInfoPopup(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public override void DrawView()
    {
        throw new NotImplementedException();
    }
}
