using UnityEngine.UI;

/// <summary>
/// Popup showing one skill, with the button that spends a point on it.
/// </summary>
public class UISkillInfoPopup : UIScreenManager.UIScreen
{
    public Button upgradeButton;
}
