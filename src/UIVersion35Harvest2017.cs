using System;

/// <summary>
/// Welcome modal of the 2017 harvest event.
/// </summary>
public class UIVersion35Harvest2017 : UIScreenManager.UIScreen
{
    public const string PrefabScreenName = "Version35Harvest2017";

    public static void CreateWithoutDelay()
    {
        throw new NotImplementedException();
    }
}
