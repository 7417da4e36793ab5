using System;

/// <summary>
/// Modal telling how many days the active seasonal event has left.
/// </summary>
public class UIEventExpiringModal : UIScreenManager.UIScreen
{
    public static void CreateModal(SpecialEvent season, int daysRemaining)
    {
        throw new NotImplementedException();
    }
}
