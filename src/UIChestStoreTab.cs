/// <summary>
/// Chest tab: one widget per chest slot, listening to its chest while the tab is shown.
/// </summary>
public class UIChestStoreTab : UISubcanvas
{
    public UIChestWidget[] chestWidgets;

    protected override void Activate()
    {
        base.Activate();
        foreach (UIChestWidget widget in chestWidgets)
        {
            widget.Activate();
            widget.UpdateView();
        }
    }

    protected override void Deactivate()
    {
        base.Deactivate();
        foreach (UIChestWidget widget in chestWidgets)
        {
            widget.Deactivate();
        }
    }
}
