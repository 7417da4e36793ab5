/*
 * Shows one gear item's icon and lock overlay and opens the gear info popup on click; UpdateView
 * can hide the object but never shows it again.
 */
using UnityEngine;
using UnityEngine.UI;
using M8;

public class UIGearInventoryItem : MonoBehaviour
{
	public GearItem gearItem;
	public Image icon;
	public GameObject lockedRoot;

	public void UpdateView()
	{
		if(gearItem == null)
		{
			return;
		}

		gearItem.UpdateItem();
		if(gearItem.hidden || gearItem.skipped)
		{
			gameObject.SetActive(false);
		}

		icon.sprite = gearItem.Img;

		lockedRoot.SetActive(!gearItem.unlocked);
	}

	public void OnItemClick()
	{
		UIScreenManager.Instance.Show("GearInfoPopup");
		var popup = UIScreenManager.Instance.GetActiveScreenComponent<UIGearInfoPopup>();
		popup.SetGearItem(gearItem);
	}
}
