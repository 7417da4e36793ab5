/*
 * Runs a store screen where ender pearls buy an ability slot, an artifact slot, a transcendence
 * for each of three skill trees, and the Glitch pickaxe; the ender chest button only opens the
 * chest popup set to the ender size. Activate redraws everything through UpdateView, which reads
 * costs from GameBalance and SkillController and dims or hides entries already bought. Each
 * purchase button checks eligibility, then opens a confirm popup whose callback spends pearls
 * through EnderPearls.Spend and applies the purchase only when that returns true. The slot
 * purchases call UpdateView again, while the tree and pickaxe purchases move to another screen.
 */
using System;
using I2.Loc;
using M8;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIEnderStore : UISubcanvas
{
	/// <summary>
	/// Redraws on every activation so costs and bought states match controller state changed while
	/// the store was hidden.
	/// </summary>
	protected override void Activate()
	{
		base.Activate();
		this.UpdateView();
	}

	/// <summary>
	/// Can be called repeatedly: each call rewrites every cost text and recomputes each row's state
	/// from controller queries.
	/// </summary>
	private void UpdateView()
	{
		this.enderChestCostText.text = GameBalance.gameBalance.enderChestCost.ToString();
		this.abilityCostText.text = GameBalance.gameBalance.abilitySlotEnderCost.ToString();
		this.artifactCostText.text = GameBalance.gameBalance.artifactSlotEnderCost.ToString();
		this.playerTreeCostText.text = SkillController.Instance.TranscendCostForTree(SkillTree.Player).ToString();
		this.chestTreeCostText.text = SkillController.Instance.TranscendCostForTree(SkillTree.Chest).ToString();
		this.idleTreeCostText.text = SkillController.Instance.TranscendCostForTree(SkillTree.Idle).ToString();
		// Once Glitch is unlocked the pickaxe row is hidden; otherwise a new row model is bound
		// each refresh, and the cost sprite and white text are set after the row's own UpdateView,
		// so these are the values left showing.
		if (PickaxeController.IsUnlocked(Pickaxe.Glitch))
		{
			this.eyeOfEnderPickaxeRow.gameObject.SetActive(false);
		}
		else
		{
			this.eyeOfEnderPickaxeRow.targetItem = new PickaxeStoreScrollView.PickaxeStoreRow(Pickaxe.Glitch);
			this.eyeOfEnderPickaxeRow.UpdateView();
			this.eyeOfEnderCostImage.sprite = this.enderPearlSprite;
			this.eyeOfEnderPickaxeCostText.text = GameBalance.gameBalance.eyeEnderPickaxeEnderCost.ToString();
			this.eyeOfEnderPickaxeCostText.color = Color.white;
		}
		// Bought gives interactable false, alpha 0.5 and a hidden cost; not bought gives
		// interactable true, alpha 1 and a visible cost.
		bool isAbilitySlotBought = AbilityController.IsSpecialSlotUnlocked(AbilityController.OriginSlot.EnderShop);
		this.AbilitySlotCG.interactable = !isAbilitySlotBought;
		this.AbilitySlotCG.alpha = ((!isAbilitySlotBought) ? 1f : 0.5f);
		this.AbilitySlotCostRoot.SetActive(!isAbilitySlotBought);
		// The label switches to the bought term and the row moves to the end of its parent; the
		// immediate layout rebuild applies the new text size this frame.
		if (isAbilitySlotBought)
		{
			this.AbilitySlotTxt.SetTerm("UI_MENUS/ENDER_STORE_ASLOT_GOT");
			this.AbilitySlotCG.gameObject.transform.SetAsLastSibling();
			LayoutRebuilder.ForceRebuildLayoutImmediate(this.AbilitySlotCG.gameObject.transform as RectTransform);
		}
		// The artifact check takes its origin value from the AbilityController enum, the same
		// value AddArtifactSlot receives in UnlockArtifactSlot.
		bool isArtifactSlotBought = ArtifactController.instance.IsSpecialSlotUnlocked(AbilityController.OriginSlot.EnderShop);
		this.ArtifactSlotCG.interactable = !isArtifactSlotBought;
		this.ArtifactSlotCG.alpha = ((!isArtifactSlotBought) ? 1f : 0.5f);
		this.ArtifactSlotCostRoot.SetActive(!isArtifactSlotBought);
		if (isArtifactSlotBought)
		{
			this.ArtifactSlotTxt.SetTerm("UI_MENUS/ENDER_STORE_ARTSLOT_GOT");
			this.ArtifactSlotCG.gameObject.transform.SetAsLastSibling();
			LayoutRebuilder.ForceRebuildLayoutImmediate(this.ArtifactSlotCG.gameObject.transform as RectTransform);
		}
		// Trees that can't be transcended are only dimmed to 0.7, not disabled, so a tap still
		// reaches TranscendTreePopup and shows the prestige-needed popup.
		this.PlayerTreeCG.alpha = ((!SkillController.Instance.TreeIsTranscendable(SkillTree.Player)) ? 0.7f : 1f);
		this.ChestTreeCG.alpha = ((!SkillController.Instance.TreeIsTranscendable(SkillTree.Chest)) ? 0.7f : 1f);
		this.IdleTreeCG.alpha = ((!SkillController.Instance.TreeIsTranscendable(SkillTree.Idle)) ? 0.7f : 1f);
	}

	/// <summary>
	/// No pearls are spent here; the ender size is set only if the chest popup component is found
	/// after showing it.
	/// </summary>
	public void OnEnderChestButton()
	{
		UIScreenManager.Instance.Show("ChestOpenPopup");
		UIChestInfoPopup screenComponent = UIScreenManager.Instance.GetScreenComponent<UIChestInfoPopup>();
		if (null != screenComponent)
		{
			screenComponent.SetIAPChestSize(ChestSize.ender);
		}
	}

	public void OnPlayerSkillTreeTranscendButton()
	{
		this.TranscendTreePopup(SkillTree.Player);
	}

	public void OnChestSkillTreeTranscendButton()
	{
		this.TranscendTreePopup(SkillTree.Chest);
	}

	public void OnIdleSkillTreeTranscendButton()
	{
		this.TranscendTreePopup(SkillTree.Idle);
	}

	/// <summary>
	/// When the tree can be transcended, the localized tree name replaces the {[TREE]} token in the
	/// body text and confirming calls TranscendTree; otherwise the prestige-needed popup is shown
	/// instead.
	/// </summary>
	private void TranscendTreePopup(SkillTree tree)
	{
		if (SkillController.Instance.TreeIsTranscendable(tree))
		{
			string title = ScriptLocalization.Get("UI_POPUP/SPEND_ENDER_TITLE");
			string bodyText = ScriptLocalization.Get("UI_POPUP/SPEND_ENDER_SKILL").Replace("{[TREE]}", Localizer.GetLocalString(tree));
			UISimplePopup.CreatePopup_TwoButton_directText(title, bodyText, false, delegate
			{
				this.TranscendTree(tree);
			}, null, string.Empty, string.Empty, false, false);
		}
		else
		{
			UISimplePopup.CreatePopup("UI_POPUP/PRESTIGE_NEEDED", "UI_POPUP/PRESTIGE_NEEDED_BODY", true, null);
		}
	}

	/// <summary>
	/// The transcendable check runs again because the confirm callback fires after the popup's
	/// check. The spend source is "tree_" plus the enum name, e.g. "tree_Chest"; on success the
	/// tree's prestige level, indexed by the enum's int value, goes up by one.
	/// </summary>
	private void TranscendTree(SkillTree tree)
	{
		if (!SkillController.Instance.TreeIsTranscendable(tree))
		{
			UISimplePopup.CreatePopup("UI_POPUP/PRESTIGE_NEEDED", "UI_POPUP/PRESTIGE_NEEDED_BODY", true, null);
		}
		else if (EnderPearls.Spend(SkillController.Instance.TranscendCostForTree(tree), "tree_" + tree.ToString()))
		{
			GameData.skillTreePrestigeLevels[(int)tree]++;
			// The skill point display is forced to refresh before the equip menu opens on tab 0.
			SkillController.Instance.ForceSkillPointsUIUpdate();
			UIScreenManager.Instance.Show("PlayerEquipMenu");
			UITabbedWindow screenComponent = UIScreenManager.Instance.GetScreenComponent<UITabbedWindow>();
			screenComponent.ShowTabIndex(0);
		}
		else
		{
			UISimplePopup.CreatePopup("UI_POPUP/NOT_ENOUGH_ENDER_PEARLS_TITLE", "UI_POPUP/NOT_ENOUGH_ENDER_PEARLS_BODy", true, null);
		}
	}

	/// <summary>
	/// Buying again is refused before any confirm popup, so UnlockAbilitySlot runs only from the
	/// not-yet-bought path.
	/// </summary>
	public void OnAbilitySlotButton()
	{
		if (AbilityController.IsSpecialSlotUnlocked(AbilityController.OriginSlot.EnderShop))
		{
			UISimplePopup.CreatePopup("UI_POPUP/ABILITY_SLOT_ALREADY_BOUGHT_TITLE", "UI_POPUP/ABILITY_SLOT_ALREADY_BOUGHT_BODY", true, null);
		}
		else
		{
			UISimplePopup.CreatePopup_TwoButton("UI_POPUP/SPEND_ENDER_TITLE", "UI_POPUP/SPEND_ENDER_ABILITY", false, new System.Action(this.UnlockAbilitySlot), null, string.Empty, string.Empty, false, false, string.Empty, string.Empty);
		}
	}

	/// <summary>
	/// Uses the ability-slot already-bought terms for the artifact case as well.
	/// </summary>
	public void OnArtifactSlotButton()
	{
		if (ArtifactController.instance.IsSpecialSlotUnlocked(AbilityController.OriginSlot.EnderShop))
		{
			UISimplePopup.CreatePopup("UI_POPUP/ABILITY_SLOT_ALREADY_BOUGHT_TITLE", "UI_POPUP/ABILITY_SLOT_ALREADY_BOUGHT_BODY", true, null);
		}
		else
		{
			UISimplePopup.CreatePopup_TwoButton("UI_POPUP/SPEND_ENDER_TITLE", "UI_POPUP/SPEND_ENDER_ARTIFACT", false, new System.Action(this.UnlockArtifactSlot), null, string.Empty, string.Empty, false, false, string.Empty, string.Empty);
		}
	}

	/// <summary>
	/// Spends the balance cost under the "abilitySlot" source; on success adds the EnderShop-origin
	/// slot, opens the equip menu on tab 1 and redraws this store.
	/// </summary>
	private void UnlockAbilitySlot()
	{
		if (EnderPearls.Spend(GameBalance.gameBalance.abilitySlotEnderCost, "abilitySlot"))
		{
			AbilityController.AddAbilitySlot(AbilityController.OriginSlot.EnderShop, true);
			UIScreenManager.Instance.Show("PlayerEquipMenu");
			UITabbedWindow screenComponent = UIScreenManager.Instance.GetScreenComponent<UITabbedWindow>();
			screenComponent.ShowTabIndex(1);
			this.UpdateView();
		}
		else
		{
			UISimplePopup.CreatePopup("UI_POPUP/NOT_ENOUGH_ENDER_PEARLS_TITLE", "UI_POPUP/NOT_ENOUGH_ENDER_PEARLS_BODy", true, null);
		}
	}

	/// <summary>
	/// Same flow as UnlockAbilitySlot under the "artifactSlot" source, except that the store
	/// redraws before the equip menu opens on tab 2.
	/// </summary>
	private void UnlockArtifactSlot()
	{
		if (EnderPearls.Spend(GameBalance.gameBalance.artifactSlotEnderCost, "artifactSlot"))
		{
			ArtifactController.instance.AddArtifactSlot(AbilityController.OriginSlot.EnderShop, true);
			this.UpdateView();
			UIScreenManager.Instance.Show("PlayerEquipMenu");
			UITabbedWindow screenComponent = UIScreenManager.Instance.GetScreenComponent<UITabbedWindow>();
			screenComponent.ShowTabIndex(2);
		}
		else
		{
			UISimplePopup.CreatePopup("UI_POPUP/NOT_ENOUGH_ENDER_PEARLS_TITLE", "UI_POPUP/NOT_ENOUGH_ENDER_PEARLS_BODy", true, null);
		}
	}

	/// <summary>
	/// An active pickaxe power blocks the purchase and returns to the root screen before the popup.
	/// The confirm popup needs Glitch locked and the displayed pearl count at least the cost: with
	/// a cost of 100, a count of 99 plays the insufficient-funds sound instead.
	/// </summary>
	public void OnEyeOfEnderPickaxeButton()
	{
		if (PickaxePowerController.IsActive)
		{
			UIScreenManager.Instance.BackToRoot();
			UISimplePopup.CreatePopup("UI_POPUP/PICKAXE_POWER_ACTIVE_TITLE", "UI_POPUP/PICKAXE_POWER_ACTIVE_BODY", true, null);
		}
		else if (PickaxeController.IsLocked(Pickaxe.Glitch) && EnderPearls.UIinteger >= GameBalance.gameBalance.eyeEnderPickaxeEnderCost)
		{
			UISimplePopup.CreatePopup_TwoButton("UI_POPUP/SPEND_ENDER_TITLE", "UI_POPUP/SPEND_ENDER_PICK", false, new System.Action(this.EyeOfEnderUnlock), null, string.Empty, string.Empty, false, false, string.Empty, string.Empty);
		}
		else
		{
			AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds, 0f);
		}
	}

	/// <summary>
	/// Spend decides the result here, not the count checked in the button handler. On success the
	/// pickaxe unlocks with its spin animation, the screen returns to root, the unlock is logged
	/// with source "ender_pearl" and a cloud save is attempted.
	/// </summary>
	private void EyeOfEnderUnlock()
	{
		if (EnderPearls.Spend(GameBalance.gameBalance.eyeEnderPickaxeEnderCost, Pickaxe.Glitch.ToString()))
		{
			PickaxeController.UnlockPickaxe(Pickaxe.Glitch, true);
			GameData.PickaxeSpinInAnimation(Pickaxe.Glitch);
			UIScreenManager.Instance.BackToRoot();
			Analytics.LogPickaxeUnlock(Pickaxe.Glitch, "ender_pearl");
			PFCloudSave.AttemptSave(false);
		}
		else
		{
			AudioManager.Play(ResourceManager.AudioLabel.GenericError, 0f);
		}
	}

	/// <summary>
	/// Hidden by UpdateView once the ability slot is bought.
	/// </summary>
	public GameObject AbilitySlotCostRoot;

	public GameObject ArtifactSlotCostRoot;

	/// <summary>
	/// Alpha and interactable are set by UpdateView from the ability slot's bought state.
	/// </summary>
	public CanvasGroup AbilitySlotCG;

	public CanvasGroup ArtifactSlotCG;

	public CanvasGroup PlayerTreeCG;

	public CanvasGroup ChestTreeCG;

	public CanvasGroup IdleTreeCG;

	public TextMeshProUGUI enderChestCostText;

	public TextMeshProUGUI abilityCostText;

	public TextMeshProUGUI artifactCostText;

	public TextMeshProUGUI eyeOfEnderPickaxeCostText;

	public TextMeshProUGUI playerTreeCostText;

	public TextMeshProUGUI chestTreeCostText;

	public TextMeshProUGUI idleTreeCostText;

	/// <summary>
	/// Switched to the bought term by UpdateView after purchase.
	/// </summary>
	public Localize AbilitySlotTxt;

	public Localize ArtifactSlotTxt;

	/// <summary>
	/// Hidden once Glitch is unlocked; otherwise rebound to Glitch on each UpdateView.
	/// </summary>
	public UIPickaxeStoreRow eyeOfEnderPickaxeRow;

	public Image eyeOfEnderCostImage;

	public Sprite enderPearlSprite;
}
