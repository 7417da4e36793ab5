using System;

/// <summary>
/// A modal screen waiting in UIScreenManager's queue: its screen name and what to run once it shows.
/// </summary>
public class UIPopupQueueData
{
    public string screenName;
    public Action onShow;

    public UIPopupQueueData(string p_screenName, Action p_onShow = null)
    {
        screenName = p_screenName;
        onShow = p_onShow;
    }
}
