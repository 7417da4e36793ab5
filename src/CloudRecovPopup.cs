using System;

/// <summary>
/// Save-conflict popup: the first action keeps this device's progress, the second recovers the cloud save.
/// </summary>
public class CloudRecovPopup : PopupView
{
    public string title;
    public string message;

    private Action m_firstAction;
    private Action m_secondAction;

    public CloudRecovPopup(Action firstAction, Action secondAction)
    {
        m_firstAction = firstAction;
        m_secondAction = secondAction;
    }

    public override void DrawView()
    {
        throw new NotImplementedException();
    }
}
