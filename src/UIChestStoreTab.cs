/// <summary>
/// Chest tab: one widget per chest slot.
/// </summary>
public class UIChestStoreTab : UISubcanvas
{
    public UIChestWidget[] chestWidgets;
}
