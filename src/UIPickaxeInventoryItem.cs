using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One pickaxe in the inventory grid: shows it (locked or not, equipped or not) and equips it when
/// tapped; a locked one shows PickaxeLockedPopup instead.
/// </summary>
public class UIPickaxeInventoryItem : MonoBehaviour
{
    public Pickaxe pickaxe;

    public Image icon;
    public GameObject lockRoot;
    public GameObject equippedRoot;

    public void UpdateData()
    {
        bool locked = PickaxeController.IsLocked(pickaxe);
        icon.sprite = PickaxeController.GetPickaxeSprite(pickaxe, locked);
        lockRoot.SetActive(locked);
        equippedRoot.SetActive(pickaxe == PickaxeController.ActivePickaxe);
    }

    public void Activate()
    {
        PickaxeController.PickaxeSwitched += UpdateData;
        UpdateData();
    }

    public void Deactivate()
    {
        PickaxeController.PickaxeSwitched -= UpdateData;
    }

    public void OnClick()
    {
        if (PickaxeController.IsLocked(pickaxe))
        {
            ResourceManager.PopupViewController.ShowPopup(new PickaxeLockedPopup(pickaxe, PickaxeController.GetPickaxeTexture(pickaxe, true, true)));
        }
        else if (pickaxe != PickaxeController.ActivePickaxe)
        {
            PickaxeGO_Controller.setActivePickaxe(pickaxe);
        }
    }
}
