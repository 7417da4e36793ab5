/// <summary>
/// Welcome modal of the 2017 harvest event; once shown it counts as seen.
/// </summary>
public class UIVersion35Harvest2017 : UIScreenManager.UIScreen
{
    public const string PrefabScreenName = "Version35Harvest2017";

    public static void CreateWithoutDelay()
    {
        UIScreenManager.Instance.Show(PrefabScreenName);
    }

    public override void Show()
    {
        base.Show();
        GameData.harvest2017seen = true;
    }

    public void OnCloseButton()
    {
        RemoveSelf();
    }
}
