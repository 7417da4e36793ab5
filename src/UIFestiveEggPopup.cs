/*
 * Queues the egg popup. On the first egg tap it rolls a 10% chance of a gold egg, counts the egg
 * in its record and adds 50 carrots, or 500 for gold, to the inventory. It then shows the opened
 * egg, the reward and the close button. EggsShown is set when the popup is queued and cleared when
 * the screen is destroyed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup that opens a festive egg and shows its reward: carrots, many more in a golden egg.
/// EggsShown holds while an egg popup is waiting or open.
/// </summary>
public class UIFestiveEggPopup : UIScreenManager.UIScreen
{
    public const string PrefabScreenName = "FestiveEggPopup";
    /// <summary>
    /// 0.1 means one gold egg in ten on average.
    /// </summary>
    private const double GOLD_EGG_CHANCE = 0.1;
    private const int EGG_CARROTS = 50;
    private const int GOLD_EGG_CARROTS = 500;

    public static bool EggsShown;

    public Image eggImage;
    public TextMeshProUGUI rewardText;
    public GameObject closeButton;

    private bool m_opened;

    public static void CreateFestiveEgg()
    {
        EggsShown = true;
        UIScreenManager.Instance.QueueModal(new UIPopupQueueData(PrefabScreenName), false);
    }

    public override void Show()
    {
        base.Show();
        eggImage.sprite = Resources.Load<Sprite>("Textures/Eggs/Egg");
        rewardText.text = string.Empty;
        // The close button stays hidden until the egg is opened, so the reward cannot be skipped.
        closeButton.SetActive(m_opened);
    }

    public void OnEggButton()
    {
        // Any later tap returns here, so one popup grants its reward only once.
        if (m_opened)
        {
            return;
        }
        m_opened = true;
        bool gold = ResourceManager.RollForChance(GOLD_EGG_CHANCE);
        int carrots = gold ? GOLD_EGG_CARROTS : EGG_CARROTS;
        RecordsController.IncrementRecord(gold ? Record.GoldFestiveEggs : Record.FestiveEggs);
        GameData.AddBlockToInventory(BlockIndex.Carrot, carrots);
        AudioManager.Play(ResourceManager.AudioLabel.ChestItemSpecial);
        eggImage.sprite = Resources.Load<Sprite>(gold ? "Textures/Eggs/GoldEggOpen" : "Textures/Eggs/EggOpen");
        // The reward line reads "+50" or "+500".
        rewardText.text = "+" + carrots;
        closeButton.SetActive(true);
    }

    public void OnCloseButton()
    {
        RemoveSelf();
    }

    protected override void OnDestroy()
    {
        // Clearing the flag here lets a later CreateFestiveEgg mark a new popup.
        EggsShown = false;
    }
}
