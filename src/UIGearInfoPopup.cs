using I2.Loc;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Screen that shows the details of one gear item: its name, icon, what is owned and its effect.
/// </summary>
public class UIGearInfoPopup : UIScreenManager.UIScreen
{
    public Localize nameLoc;
    public TextMeshProUGUI infoText;
    public Image icon;
    public UnityEngine.GameObject lockedRoot;

    public void SetGearItem(GearItem gearItem)
    {
        gearItem.UpdateItem();
        nameLoc.SetTerm(gearItem.nameLocKey);
        infoText.text = gearItem.infoText;
        icon.sprite = gearItem.Img;
        lockedRoot.SetActive(!gearItem.unlocked);
    }

    public void OnCloseButton()
    {
        RemoveSelf();
    }
}
