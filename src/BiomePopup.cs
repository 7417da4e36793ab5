/*
 * Shows a popup that offers to unlock one biome for a block-currency cost and, if one is set, an
 * ability reward. The constructor reads the cost, checks that every lower-numbered biome is
 * already unlocked, lays out all rectangles relative to the main GUI area, and subscribes
 * UpdateData to block inventory changes. Cleanup must remove that subscription. DrawView paints
 * the popup each frame and handles the unlock tap. On success it spends the currency, unlocks the
 * biome and switches to it. On failure it shows an error and shakes the button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


public class BiomePopup : PopupView
{
	Biomes biome;

	Ability biomeReward;
	int abilityIndex;
	
	LTRect backgroundRect;
	LTRect titleRect;
	LTRect rewardsTextRect;
	LTRect unlockButton;
	LTRect unlockBlock;
	LTRect blockQuantityRect;
	LTRect blockQuantityRect_B;
	LTRect itemTitleRect;
	LTRect itemTitleRect_B;
	LTRect itemRect;
	LTRect rBreadcrumbContainer;


	string title;
	string rewardText;
	string itemName;
	string itemQuantity;

	ItemCost iCost;

	bool enoughCurrency;
	bool havePrevBiomes = true;
	
	GUIStyle titleStyle;
	GUIStyle rewardStyle;
	GUIStyle itemTitleStyle;
	GUIStyle itemQuantityStyle;
	GUIStyle itemQuantityStyle_B;

	Texture2D buttonTex;
	Texture2D itemTex;
	Texture2D blockTex;
	
	List<LTRect> shakeableRects;
	bool isShaking;
	int errorCount = 0;

	public BiomePopup(Biomes targetBiome)
	{
		
		biome = targetBiome;

		switch (biome)
		{
			case Biomes.Desert:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				break;
			case Biomes.Snow:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				break;
			case Biomes.Cave:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				break;
			case Biomes.Nether:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				break;
			case Biomes.Mesa:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				break;
			case Biomes.Jungle:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				break;
			case Biomes.Ocean:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				break;
			case Biomes.Moon:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				break;
			case Biomes.Mars:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				break;
			case Biomes.Volcano:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				break;
			case Biomes.TwilightForest:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				break;
			case Biomes.TheEnd:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				break;
		}
		
		// Biomes are unlocked in enum order, so every index below this biome's own value must be
		// unlocked. For example, a biome with value 3 checks indices 2, 1 and 0, and one locked
		// entry is enough to block the unlock.
		int targetIndex = (int)biome - 1;

		for (int i = targetIndex; i >= 0; i--)
		{
			if (GameData.biomesUnlocked[i] == false)
			{
				havePrevBiomes = false;
			}
		}
		// A reward the player already owns is dropped and abilityIndex is reset to 0, so its text
		// and icon are never drawn.
		if(biomeReward != null)
		{
			if (biomeReward.IsUnlocked() == true)
			{
				biomeReward = null;
				abilityIndex = 0;
			}
			
		}
		
		blockTex = BlockLevelManager.BlockDataDict[iCost.currencyBlock].Icon.texture;

		// The background is 80% of the main GUI width and 35% of its height, centred horizontally
		// on the screen and vertically in the GUI area. For a height of 1000 the box is 350 tall
		// and the margin is 17.5.
		float backgroundHeight = mainGUI.MainGUIArea.height * 0.35f; 
		Vector2 popupBg = new Vector2(mainGUI.MainGUIArea.width * 0.8f, backgroundHeight);
		backgroundRect = new LTRect(((Screen.width) - popupBg.x) * 0.5f, (mainGUI.MainGUIArea.height - popupBg.y) * 0.5f, popupBg.x, popupBg.y);

		//contents
		float margin = backgroundRect.height * 0.05f;

		//title
		titleRect = new LTRect(backgroundRect.x + margin, backgroundRect.y + margin, backgroundRect.width - margin * 2.0f, backgroundRect.height * 0.15f);

		//unlock button
		float buttonWidth = backgroundRect.width * 0.45f;
		unlockButton = new LTRect(backgroundRect.x + (backgroundRect.width - buttonWidth ) * 0.5f, titleRect.rect.yMax + margin, buttonWidth, backgroundRect.height* 0.35f);
	
		blockQuantityRect = new LTRect(unlockButton.x, unlockButton.rect.y + (unlockButton.height * 0.14f), unlockButton.width, unlockButton.height * 0.25f );
		unlockBlock = new LTRect(unlockButton.x + unlockButton.width *0.5f - unlockButton.height * 0.28f, blockQuantityRect.rect.yMax + unlockButton.height * 0.008f, unlockButton.height * 0.48f, unlockButton.height * 0.48f);



		//item
		rewardsTextRect = new LTRect(backgroundRect.x, unlockButton.rect.yMax + margin, backgroundRect.width, backgroundRect.height * 0.06f);

		float itemContainerWidth = backgroundRect.width * 0.7f;

		// The item row narrows as abilityIndex grows: index 0 uses 70% of the background width,
		// index 1 uses 65%, and 2 or more use 36%.
		if (abilityIndex == 1)
		{
			itemContainerWidth = backgroundRect.width * 0.65f;
		}
		else if (abilityIndex > 1)
		{
			itemContainerWidth = backgroundRect.width * 0.36f;
		}

		Rect itemContainerArea = new Rect(backgroundRect.x + (backgroundRect.width - itemContainerWidth) * 0.5f, rewardsTextRect.rect.yMax + margin, itemContainerWidth, backgroundRect.height * 0.16f);
		
		// The icon is a square as tall as the row. The title starts after a gap of 4% of the
		// background width and takes the rest of the row.
		itemRect = new LTRect(itemContainerArea.x, itemContainerArea.y, itemContainerArea.height, itemContainerArea.height);
		itemTitleRect = new LTRect(itemRect.rect.xMax + backgroundRect.width * 0.04f, itemContainerArea.y, itemContainerArea.width - itemRect.width - backgroundRect.width * 0.04f,
			itemContainerArea.height);

		// Without a reward, the box shrinks to 25% height after the child rects are placed, so the
		// reward row falls outside it. This happens before CalcOutsideRects so the outside-dismiss
		// area matches the smaller box.
		if(biomeReward == null)
		{
			backgroundHeight = mainGUI.MainGUIArea.height * 0.25f;
			backgroundRect.height = backgroundHeight;
		}

		// The buttons that are place outside of the window to dismiss the popup.
		CalcOutsideRects(backgroundRect.rect);
		
		// Shadow copies are offset by 0.2% of the GUI height and drawn in black before the real
		// labels, so the text sits on a drop shadow.
		float shadowOffset = mainGUI.MainGUIArea.height * 0.002f;
		itemTitleRect_B = new LTRect(itemTitleRect.x + shadowOffset, itemTitleRect.y + shadowOffset, itemTitleRect.width, itemTitleRect.height );
		blockQuantityRect_B = new LTRect(blockQuantityRect.x + shadowOffset, blockQuantityRect.y + shadowOffset, blockQuantityRect.width, blockQuantityRect.height );

		// Only the button and what is drawn on it move during the error shake.
		shakeableRects = new List<LTRect> { unlockButton, blockQuantityRect, blockQuantityRect_B, unlockBlock };

		//strings
		title = I2.Loc.ScriptLocalization.Get("UI_POPUP/BIOMEUNLOCK_TITLE").Replace("{[BIOME]}",  Localizer.GetLocalString(biome));
	
		titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
		titleStyle.alignment = TextAnchor.MiddleCenter;
		titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width, titleRect.height));

		itemQuantityStyle = new GUIStyle(titleStyle);
		itemQuantityStyle_B = new GUIStyle(itemQuantityStyle);
		itemQuantityStyle_B.normal.textColor = Color.black;

		if (biomeReward != null)
		{
			rewardText = I2.Loc.ScriptLocalization.Get("UI_POPUP/BIOMEUNLOCK_REWARD");
			itemName = I2.Loc.ScriptLocalization.Get(biomeReward.AbilityNameKey);

			// The icon path follows abilityIndex, except that index 3 loads "drill1". For example,
			// index 2 loads "Textures/GUI/ability-2".
			string fileName = abilityIndex == 3 ? "drill1" : abilityIndex.ToString();
			itemTex = Resources.Load("Textures/GUI/ability-" + fileName) as Texture2D;

			rewardStyle = new GUIStyle(titleStyle);
			rewardStyle.fontSize = GUIUtil.FontSizeCalc(rewardStyle, rewardText, new Vector2(rewardsTextRect.width, rewardsTextRect.height));

			itemTitleStyle = new GUIStyle(titleStyle);
			itemTitleStyle.alignment = TextAnchor.MiddleLeft;
			itemTitleStyle.fontSize = GUIUtil.FontSizeCalc(itemTitleStyle, itemName, new Vector2(itemTitleRect.width, itemTitleRect.height * 0.65f));
		}

		buttonTex = ResourceManager.smallButtonTexture;
	
		popupJingle = ResourceManager.AudioLabel.DetailPopup;

		//animation
		animationRects = new LTRect[] { backgroundRect, titleRect,rewardsTextRect, unlockButton,unlockBlock, itemTitleRect, itemRect, blockQuantityRect, itemTitleRect_B, blockQuantityRect_B };
		animationDistance = backgroundRect.height * 0.1f;

		// Called once here so itemQuantity and its style are ready before the first DrawView.
		// After that it reruns on every block change.
		UpdateData();
		BlockLevelManager.Instance.BlockChange += UpdateData;
	}

	public bool isUnlockable
	{
		get
		{ 
			return enoughCurrency && havePrevBiomes;
		}
	}

	public override void Cleanup()
	{
		BlockLevelManager.Instance.BlockChange -= UpdateData;
	}

	/// <summary>
	/// Recomputes affordability and the cost label from the live inventory. With a cost of 50,
	/// holding 30 shows "30/50" in dark red, and holding 60 shows "50" in white.
	/// </summary>
	public void UpdateData()
	{
		int depositsValue = GameData.activeBlockInventory[(int)iCost.currencyBlock];

		enoughCurrency = depositsValue >= iCost.cost;

		itemQuantity = enoughCurrency ? iCost.cost.ToString() : depositsValue.ToString() + "/" + iCost.cost.ToString();

		// The font is fitted to 85% of the quantity rect width. The shadow style copies the same
		// size so both labels line up.
		itemQuantityStyle.fontSize = GUIUtil.FontSizeCalc(itemQuantityStyle, itemQuantity, new Vector2(blockQuantityRect.width * 0.85f, blockQuantityRect.height));

		itemQuantityStyle_B.fontSize = itemQuantityStyle.fontSize;

		itemQuantityStyle.normal.textColor = enoughCurrency ? Color.white : ResourceManager.darkred;


	}

	public override void DrawView()
	{

		// Taps outside the box close the popup only once the background alpha is above 0.7.
		if (ButtonOutsideRects() && backgroundRect.alpha > 0.7f)
		{
			popUpComplete = true;
		}

		GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);

		GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);

		GUI.Label(titleRect.rect, title, titleStyle);

		GUI.DrawTexture(unlockButton.rect, buttonTex);
		GUI.DrawTexture(unlockBlock.rect, blockTex);

		GUI.Label(blockQuantityRect_B.rect, itemQuantity, itemQuantityStyle_B);
		GUI.Label(blockQuantityRect.rect, itemQuantity, itemQuantityStyle);

		if(biomeReward != null)
		{
			GUI.Label(rewardsTextRect.rect, rewardText, rewardStyle);

			GUI.DrawTexture(itemRect.rect, itemTex);

			GUI.Label(itemTitleRect.rect, itemName, itemTitleStyle);
		}

		// The button itself is invisible, with style none, and sits over the drawn button texture,
		// icon and quantity.
		if (GUI.Button(unlockButton.rect, GUIContent.none, GUIStyle.none))
		{
			if (isUnlockable)
			{
				if (GameData.AttemptToSpendCurrency(iCost, Struts.ItemType.BiomeUnlock.ToString()))
				{
					
					// The unlocked flag is stored at the biome's own enum value. That is the same
					// indexing the prerequisite loop uses for lower biomes.
					GameData.biomesUnlocked[ (int)biome] = true;

					if (biomeReward != null)
					{
						if (biomeReward.IsUnlocked() != true)
						{
							biomeReward.UnlockAbility();
						}
					}


					AudioManager.Play(ResourceManager.AudioLabel.BiomeUnlock);

					Achievements.EventBiomeUnlock(biome);
					Analytics.LogBiomeUnlock(biome);

					PFCloudSave.AttemptSave();

					BiomeController.SetBiome(biome);
					popUpComplete = true;
					UIScreenManager.Instance.BackToRoot();
					// Returning here skips the error handling and the shake below.
					return;
				}
			}

			// This branch runs when currency is enough but a lower biome is still locked: an order
			// error is shown and the popup closes. If isUnlockable held but the spend failed,
			// havePrevBiomes is true, so the insufficient-funds branch runs instead.
			if(!havePrevBiomes && enoughCurrency)
			{
				ResourceManager.PopupViewController.ShowPopup(new FlybyPopup(I2.Loc.ScriptLocalization.Get("UI_POPUP/BIOMEUNLOCK_ORDER_ERROR_TITLE"), I2.Loc.ScriptLocalization.Get("UI_POPUP/BIOMEUNLOCK_ORDER_ERROR_BODY"), 2.5f), false);
				AudioManager.Play(ResourceManager.AudioLabel.GenericError);
				popUpComplete = true;
			}
			else
			{
				// error count stops from spamming
				errorCount++;
				// Every fifth failed tap shows the currency-block flyby and resets the counter.
				// Every failed tap still plays the insufficient-funds sound.
				if(errorCount >= 5)
				{
					errorCount = 0;
					ResourceManager.PopupViewController.ShowPopup(new FlybyPopup(iCost.currencyBlock, 2.5f), true);
				}
				// insufficient
				AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds);
				
			}
			
			// Skipping a new shake while one runs stops a tween from capturing a mid-shake x as
			// its home position.
			if (!isShaking)
				buttonShake();
        }

	}

	/// <summary>
	/// Sets isShaking and starts shakeComplete, which clears it 0.2 seconds later.
	/// </summary>
	private void buttonShake()
	{
		isShaking = true;

		foreach (LTRect shakeableRect in shakeableRects)
		{
			// Each rect's starting x is read before any tween starts, so all three moves aim
			// relative to its resting position and the last one returns it there.
			float posX = shakeableRect.rect.x;

			// The moves are timed in sequence: left by 5% of the width over 0.05s, then right to
			// +5% over 0.1s, then back over 0.05s. The last move ends at 0.2s, which matches the
			// wait passed to shakeComplete.
			LeanTween.move(shakeableRect, new Vector2(posX - (shakeableRect.rect.width * 0.05f) , shakeableRect.rect.y), 0.05f);
			LeanTween.move(shakeableRect, new Vector2(posX + (shakeableRect.rect.width * 0.05f), shakeableRect.rect.y), 0.1f).setDelay(0.05f);
			LeanTween.move(shakeableRect, new Vector2(posX, shakeableRect.rect.y), 0.05f).setDelay(0.15f);
		}
		GameLogic.Instance.StartCoroutine(shakeComplete(0.2f));
	}

	/// <summary>
	/// Waits out the shake's full length before allowing another shake.
	/// </summary>
	IEnumerator shakeComplete(float timeToWait)
	{
		yield return new WaitForSeconds(timeToWait);
		isShaking = false;
	}
}
