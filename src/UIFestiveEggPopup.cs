using System;

/// <summary>
/// Popup that opens a festive egg and shows its reward.
/// </summary>
public class UIFestiveEggPopup : UIScreenManager.UIScreen
{
    public static bool EggsShown;

    public static void CreateFestiveEgg()
    {
        throw new NotImplementedException();
    }
}
