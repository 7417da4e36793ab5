using System;

/// <summary>
/// Screen that plays the chest-found animation with the icon of the discovered chest size.
/// </summary>
public class UIChestDiscoverAnimation : UIScreenManager.UIScreen
{
    public const string PrefabScreenName = "UIChestDiscoverAnimation";

    public void SetChestIcon(ChestSize size)
    {
        throw new NotImplementedException();
    }
}
