using UnityEngine;
using System;

/// <summary>
/// IMGUI popup for a pickaxe that is still locked, with its picture.
/// </summary>
public class PickaxeLockedPopup : PopupView
{
    public PickaxeLockedPopup(Pickaxe pick, Texture2D pickaxeTexture)
    {
        throw new NotImplementedException();
    }

    public override void DrawView()
    {
        throw new NotImplementedException();
    }
}
