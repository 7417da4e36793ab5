/*
 * Displays one GearStoreItem's name, price, currency, effect, icon and glow and handles its buy
 * button. OnActivate and OnDeactivate pair a GameData.BlockAddedEvent subscription that refreshes
 * the view when the item's currency block is added. OnBuyButton dispatches on the item type;
 * PurchaseAttempt then either plays the pop animation, refreshes parentTab and requests a cloud
 * save, or counts a failure toward a flyby popup.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using TMPro;

public class UIGearStoreItem : MonoBehaviour {

	public GearStoreItem targetItem;

	public TextMeshProUGUI nameText;
	public TextMeshProUGUI priceText;
	public TextMeshProUGUI effectText;

	public Localize nameLoc;
	public Localize effectLoc;
	public LocalizationParamsManager nameParams;

	public Image costTypeImage;
	public Image itemIcon;
	public Image itemGlow;
	public Button buyButton;
	public Sprite glowDummyTexture;
	public GameObject dividerObject;

	//Properties.
	public UIGearStoreTab parentTab;

	/// <summary>
	/// Failed non-Runic purchases since the last flyby popup; reset to 0 when it reaches 5.
	/// </summary>
	private int errorCount = 0;

	public void OnActivate () 
	{
		GameData.BlockAddedEvent += GameData_BlockAddedEvent;
		UpdateView();
	}

	public void OnDeactivate() {
		GameData.BlockAddedEvent -= GameData_BlockAddedEvent;
	}

	public void UpdateView()
	{
		if(targetItem == null)
		{
			return;
		}

		targetItem.UpdateItem();


		if(targetItem.useLoc)
		{
			if(targetItem.appendLevel)
			{
				nameLoc.SetTerm(Localizer.TWO_COMBO_TERM);

				// The combo term takes the next level and the localized name; only the second call
				// passes true, so the term is localized once both parameters are set.
				nameParams.SetParameterValue(Localizer.TWO_KEY, targetItem.nextLevel.ToString(), false);
				nameParams.SetParameterValue(Localizer.ONE_KEY, ScriptLocalization.Get(targetItem.nameLocKey), true);
			}
			else
			{
				nameLoc.SetTerm(targetItem.nameLocKey);
			}	
		}
		else
		{
			nameText.text = targetItem.label;
		}
			
		priceText.text = targetItem.costLabel;

		costTypeImage.sprite = targetItem.blockImg;

		effectText.text = targetItem.subLabel;

		itemIcon.sprite = targetItem.itemImg;

		itemGlow.sprite = targetItem.glowImg == null ? glowDummyTexture : targetItem.glowImg;
		itemGlow.color = targetItem.GlowColor;
		priceText.color = targetItem.affordable ? Color.white : Color.red;
		// Changes activity only when it disagrees with skipped: an active skipped item is hidden,
		// an inactive unskipped one is shown.
		if(targetItem.skipped == base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(!targetItem.skipped);
		}
	}

	// Target Item's info will refer to the item being bought
	public void OnBuyButton() 
	{
		var currentSuccess = false;
		switch(targetItem.iType)
		{
			case Struts.ItemType.Equipment:
				currentSuccess = GameData.upgradePPSItem((PPSEquipment)targetItem.itemIndex, targetItem.iCost);
				break;
			case Struts.ItemType.BiomeSpecific:
				currentSuccess = PPSBiomeItems.AttemptPurchase((BiomeItem)targetItem.itemIndex);
				break;
			case Struts.ItemType.SeasonalTreasure:
				currentSuccess = SeasonalGear.AttemptTreasurePurchase((SeasonalTreasure)targetItem.itemIndex);
				break;
			// This branch never sets currentSuccess, because a confirmed purchase runs later in
			// the popup callback, so PurchaseAttempt receives false.
			case Struts.ItemType.StorePowerup:
				// A local copy keeps the lambda on the item tapped, even if targetItem changes
				// before the player confirms.
				var localTargetItem = targetItem;
				var powerupName = Localizer.GetLocalString((Struts.StorePowerups)localTargetItem.itemIndex);
				if(GameData.StorePowerup_available((Struts.StorePowerups)localTargetItem.itemIndex))
				{
					if(RunicDust.GetCount() >= localTargetItem.iCost.cost)
					{
						ResourceManager.PopupViewController.ShowPopup(new SpendRunicPopup(powerupName, localTargetItem.iCost.cost, 
							() => 
							{
								//Confirmed.
								GameData.attemptStorePowerupPurchase((Struts.StorePowerups)localTargetItem.itemIndex, localTargetItem.iCost);
							}, false), 
						false);
					}
					else
					{
						UISimplePopup.CreatePopup("UI_POPUP/RUNIC_CONFIRM_ERROR_TITLE", "UI_POPUP/RUNIC_CONFIRM_ERROR_BODY",
							true, null);
					}
				}
				else
				{
					UISimplePopup.CreatePopup("UI_POPUP/STORE_ERROR_TITLE", "UI_POPUP/STORE_ERROR_BODY",
						true, null);
				}
				break;
		}

		// The icon's world position and rect size form the origin rectangle for the pop animation.
		var itemImageSize = itemIcon.rectTransform.rect.size;
		var itemImagePosition = itemIcon.rectTransform.position;

		var itemImageRect = new Rect(itemImagePosition.x, itemImagePosition.y, itemImageSize.x, itemImageSize.y);

		PurchaseAttempt(currentSuccess, targetItem, itemImageRect);
	}

	private void PurchaseAttempt(bool success, GearStoreItem targetItem, Rect rImgLoc)
	{
		if (success) 
		{
			PopUIandUpdate (targetItem, rImgLoc);
			return;
		} 

		//Run this check last, only want warnings for insufficient funds.
		if(targetItem.iCost.currencyBlock != BlockIndex.Runic)
		{
			// E.g. five failed purchases priced in a non-Runic block show one flyby popup for that
			// block and reset the count.
			IncrementErrorCount(targetItem.iCost.currencyBlock);
		}
	}

	private void PopUIandUpdate(GearStoreItem targetItem, Rect scrollViewOrigin)
	{

		if (targetItem.showGUIpop) 
		{
			ResourceManager.inventoryPop.TweenIntoPopCanvas (targetItem.itemImg, scrollViewOrigin, 0.8f, 0.0f, LeanTweenType.easeInSine, true);
		}

		// Refreshes the parent tab, then requests a cloud save.
		parentTab.UpdateView();
		PFCloudSave.AttemptSave();
	}

	private void IncrementErrorCount(BlockIndex block)
	{
		this.errorCount++;
		if (this.errorCount >= 5) {
			errorCount = 0;
			ResourceManager.PopupViewController.ShowPopup(new FlybyPopup(block, 2.5f), false);
		}
	}

	private void GameData_BlockAddedEvent(BlockIndex blockIndex, int numOfBlocks)
	{
		//Only want to check current blocks if we are showing those item prices.
		if(targetItem != null && targetItem.iCost != null && blockIndex == targetItem.iCost.currencyBlock)
		{
			UpdateView();
			priceText.color = targetItem.affordable ? Color.white : Color.red;
		}
	}

	private void ShowRunicStore()
	{
		UIScreenManager.Instance.Show("StoreScreen");
		var storeScreen = UIScreenManager.Instance.GetScreenComponent<UITabbedWindow>();
		if(null != storeScreen)
		{
			// Switches to tab index 2 only when the shown screen has a UITabbedWindow component.
			storeScreen.ShowTabIndex(2);
		}
	}
}
