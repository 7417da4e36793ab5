using System;

/// <summary>
/// Screen that shows the details of one gear item.
/// </summary>
public class UIGearInfoPopup : UIScreenManager.UIScreen
{
    public void SetGearItem(GearItem gearItem)
    {
        throw new NotImplementedException();
    }
}
