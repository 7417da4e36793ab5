/// <summary>
/// Welcome modal of the Halloween event; once shown it counts as seen.
/// </summary>
public class UIWelcomeToV33Modal : UIScreenManager.UIScreen
{
    public const string PrefabScreenName = "WelcomeToV33";

    public static void CreateWithoutDelay()
    {
        UIScreenManager.Instance.Show(PrefabScreenName);
    }

    public override void Show()
    {
        base.Show();
        GameData.spooky2017seen = true;
    }

    public void OnCloseButton()
    {
        RemoveSelf();
    }
}
