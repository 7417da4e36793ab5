using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modal screen that shows a short line of text over the game, such as a tutorial prompt. It
/// closes itself after a moment; while it shows it may block clicks.
/// </summary>
public class UITextInfoModal : UIScreenManager.UIScreen
{
    public const string PrefabScreenName = "TextInfoModal";
    private const float SHOW_TIME = 1.5f;

    public Text infoText;

    public static void CreateModal(string p_text, bool p_blockInput)
    {
        UIScreenManager.Instance.Show(PrefabScreenName);
        UIScreenManager.Instance.GetScreenComponent<UITextInfoModal>().Setup(p_text, p_blockInput);
    }

    public static void CreateModal(string p_text, float p_delay, bool p_blockInput)
    {
        UIScreenManager.Instance.StartCoroutine(CoroutineUtility.SimpleTimer(p_delay, () => CreateModal(p_text, p_blockInput)));
    }

    // A new line replaces the one showing and starts its time again.
    private void Setup(string p_text, bool p_blockInput)
    {
        infoText.text = p_text;
        if (p_blockInput)
        {
            UIScreenManager.Instance.RegisterClickBlockSource(PrefabScreenName);
        }
        StopAllCoroutines();
        StartCoroutine(CoroutineUtility.SimpleTimer(SHOW_TIME, RemoveSelf));
    }

    protected override void OnDestroy()
    {
        if (null != UIScreenManager.Instance)
        {
            UIScreenManager.Instance.UnregisterClickBlockSource(PrefabScreenName);
        }
    }
}
