using System;

/// <summary>
/// Welcome modal of the Halloween event.
/// </summary>
public class UIWelcomeToV33Modal : UIScreenManager.UIScreen
{
    public static void CreateWithoutDelay()
    {
        throw new NotImplementedException();
    }
}
