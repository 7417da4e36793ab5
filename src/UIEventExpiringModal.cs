/*
 * Queues a modal about the seasonal event. The callback given with the queue data fills the title
 * term, the remaining day count and the active season image.
 */
using I2.Loc;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Modal telling how many days the active seasonal event has left.
/// </summary>
public class UIEventExpiringModal : UIScreenManager.UIScreen
{
    public const string PrefabScreenName = "EventExpiringModal";

    public Localize titleLoc;
    public TextMeshProUGUI daysText;
    public Image seasonImage;

    public static void CreateModal(SpecialEvent season, int daysRemaining)
    {
        UIScreenManager.Instance.QueueModal(new UIPopupQueueData(PrefabScreenName, () =>
        {
            UIEventExpiringModal modal = UIScreenManager.Instance.GetActiveScreenComponent<UIEventExpiringModal>();
            // The term is built from the season's upper-cased name, so every SpecialEvent value
            // needs a matching UI_POPUP/EVENT_EXPIRING_ term.
            modal.titleLoc.SetTerm("UI_POPUP/EVENT_EXPIRING_" + season.ToString().ToUpper());
            modal.daysText.text = daysRemaining.ToString();
            modal.seasonImage.sprite = GameData.activeSeasonImage;
        }), false);
    }

    public void OnCloseButton()
    {
        RemoveSelf();
    }
}
