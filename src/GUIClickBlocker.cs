/// <summary>
/// A modal screen that stands over the uGUI screens while an IMGUI popup (PopupViewController)
/// shows, so the screens beneath take no presses; it removes itself once no popup is left.
/// </summary>
public class GUIClickBlocker : UIScreenManager.UIScreen
{
    void Update()
    {
        if (!ResourceManager.PopupViewController.PopupActive())
        {
            RemoveSelf();
        }
    }
}
