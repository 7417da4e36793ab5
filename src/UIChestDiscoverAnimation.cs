using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen that plays the chest-found animation with the icon of the discovered chest size, and
/// closes itself when it is over.
/// </summary>
public class UIChestDiscoverAnimation : UIScreenManager.UIScreen
{
    public const string PrefabScreenName = "UIChestDiscoverAnimation";

    public Image chestIcon;
    public float duration = 2f;

    public void SetChestIcon(ChestSize size)
    {
        chestIcon.sprite = ChestController.instance.GetDisplayDataForSize(size).sprite;
        StartCoroutine(CoroutineUtility.SimpleTimer(duration, RemoveSelf));
    }
}
