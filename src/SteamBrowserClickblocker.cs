/*
 * A UI screen whose hide and back actions each run the base screen behaviour and then call
 * EndBrowser.
 */
using UnityEngine;

public class SteamBrowserClickblocker : UIScreenManager.UIScreen
{
    public override void Hide()
    {
        base.Hide();
        EndBrowser();
    }

    public override void OnBack()
    {
        base.OnBack();
        EndBrowser();
    }

    public void EndBrowser()
    {

    }
}
