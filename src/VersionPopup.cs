using System;

/// <summary>
/// Tells the player that a newer version is out; a required update cannot be dismissed.
/// </summary>
public class VersionPopup : PopupView
{
    private string m_version;
    private string m_description;
    private bool m_required;

    public VersionPopup(string version, string description, bool required)
    {
        m_version = version;
        m_description = description;
        m_required = required;
    }

    public override void DrawView()
    {
        throw new NotImplementedException();
    }
}
