using System;

/// <summary>
/// IMGUI popup describing an ability.
/// </summary>
public class AbilityInfoPopup : PopupView
{
    public AbilityInfoPopup(Ability ability)
    {
        throw new NotImplementedException();
    }

    public override void DrawView()
    {
        throw new NotImplementedException();
    }
}
