/*
 * A HUD panel that follows ChestDiscoverController. Its fill shows walls broken against walls
 * required and is redrawn on each progress event and when state loads. A discovered chest opens
 * the chest animation screen with that chest's size. Show and Hide tween the panel between local y
 * 0 and -200 over 0.3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD panel that shows chest discovery progress; it slides open and closed with Show and Hide,
/// and plays the chest-found screen when mining finds a chest.
/// </summary>
public class UIChestDiscover : MonoBehaviour
{
    private const float SLIDE_TIME = 0.3f;
    private const float HIDDEN_Y = -200f;

    private static UIChestDiscover _instance = null;
    public static UIChestDiscover Instance { get { return _instance; } }

    public Image spinArrow;
    public Image progressFill;

    /// <summary>
    /// m_shown is set as soon as Show or Hide is called, before the slide finishes.
    /// </summary>
    public bool m_shown;

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        ChestDiscoverController.instance.OnDiscoverProgress += UpdateProgress;
        ChestDiscoverController.instance.OnStateLoaded += UpdateProgress;
        ChestDiscoverController.instance.OnChestDiscovered += OnChestDiscovered;
        // The fill is drawn once now so it is right before any event arrives.
        UpdateProgress();
    }

    void OnDestroy()
    {
        // A destroyed controller compares equal to null in Unity, so unsubscribing is skipped when
        // the controller goes first.
        if (ChestDiscoverController.instance != null)
        {
            ChestDiscoverController.instance.OnDiscoverProgress -= UpdateProgress;
            ChestDiscoverController.instance.OnStateLoaded -= UpdateProgress;
            ChestDiscoverController.instance.OnChestDiscovered -= OnChestDiscovered;
        }
    }

    public void Show()
    {
        m_shown = true;
        LeanTween.moveLocalY(gameObject, 0f, SLIDE_TIME);
    }

    public void Hide()
    {
        m_shown = false;
        LeanTween.moveLocalY(gameObject, HIDDEN_Y, SLIDE_TIME);
    }

    private void UpdateProgress()
    {
        ChestDiscoverController discover = ChestDiscoverController.instance;
        // The float cast keeps the fraction: for example, 3 of 10 gives 0.3.
        progressFill.fillAmount = (float)discover.wallBrokenProgress / discover.wallBrokenRequired;
    }

    private void OnChestDiscovered(ChestSize size)
    {
        UIScreenManager.Instance.Show(UIChestDiscoverAnimation.PrefabScreenName);
        // SetChestIcon also starts that screen's own close timer.
        UIScreenManager.Instance.GetScreenComponent<UIChestDiscoverAnimation>().SetChestIcon(size);
    }
}
