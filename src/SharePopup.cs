using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Lets the player share the game: on Facebook, on Twitter, or as a screenshot through the device's
/// share sheet (the native share plugin).
/// </summary>
public class SharePopup : ChoicePopup
{
    private const string SHARE_PLUGIN_CLASS = "com.unity3d.player.NativeSharePlugin";

    public SharePopup()
    {
        Setup("UI_MENUS/SOCIAL_TITLE", "UI_POPUP/SHARE_BODY",
            new[] { "UI_MENUS/FACEBOOK", "UI_MENUS/TWITTER", "UI_MENUS/SHARE_OTHER" },
            new Action[] { SocialEvent.FacebookSDKShare, SocialEvent.TwitterShare, () => GameLogic.Instance.StartCoroutine(ShareScreenshot()) });
    }

    private static IEnumerator ShareScreenshot()
    {
        // The popup closes first, so the picture is of the game.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();
        string path = Path.Combine(Application.temporaryCachePath, DateTime.UtcNow.ToFileTimeUtc() + ".png");
        File.WriteAllBytes(path, tex.EncodeToPNG());

        using (AndroidJavaObject plugin = new AndroidJavaObject(SHARE_PLUGIN_CLASS))
        {
            plugin.Call("share", path, SocialEvent.shareCaption());
        }
        Analytics.LogShareInit(SocialEvent.shareType.Other);
        SocialEvent.shareCallBackSuccess(SocialEvent.shareType.Other);
    }
}
