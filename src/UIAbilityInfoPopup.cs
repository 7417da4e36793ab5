/*
 * Shows one ability's details in a popup: it refreshes the shared upgrade line, shows or hides the
 * equip and upgrade buttons, and fills a fixed array of stat lines with current values, plus
 * next-level values when upgrade resources exist. UpdateView runs on enable and again after a
 * successful upgrade, which also redraws the parent tab. targetAbility must be set before
 * enabling, or nothing is drawn. The use button switches the parent tab into its replacing state
 * and closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;

public class UIAbilityInfoPopup : UIScreenManager.UIScreen {
	public UIAbilityUpgradeLine abilityLine;
	public Button equipButton, upgradeButton;
	public Ability targetAbility;
	public UIAbilityTab parentTab;

	public AbilityStatLine[] statLines;

	void OnEnable(){
		UpdateView();
	}

	public void UpdateView() {
		if (targetAbility == null)
			return;
		
		abilityLine.targetAbility = targetAbility;
		abilityLine.UpdateDisplay();

		bool isLocked = !targetAbility.IsUnlocked();
		bool isMaxLevel = targetAbility.IsMaxLevel();
		// The ability counts as equipped when its reference appears in
		// AbilityController.AbilitiesEquipped.
		bool isEquipped = System.Array.IndexOf(AbilityController.AbilitiesEquipped, targetAbility) != -1;
		bool haveUpgradeResources = targetAbility.HaveQuantityToUpgradeUI();

		// Locked abilities and already-equipped ones get no equip button.
		equipButton.gameObject.SetActive(!isEquipped && !isLocked);
		upgradeButton.gameObject.SetActive(haveUpgradeResources);
		
		AbilityLevelStruct currentInfo = targetAbility.GetAbilityStatsForCurrentLevel();
		AbilityLevelStruct nextInfo = targetAbility.GetAbilityStatsForNextLevel();

		bool hadDuration = currentInfo.AbilityStat.ContainsKey(AbilityStatType.Duration);
		bool boosted = targetAbility.BoostedLevel > 0;

		int count = 0;

		// Cooldown always fills slot 0; a boosted level wraps both its name and its value in a
		// rich-text color tag.
		statLines[count].abilityStatNameText.text = (boosted?"<color=#8DC1FFFF>":string.Empty) + "Cooldown" + (boosted?"</color>":string.Empty);
		statLines[count].abilityStatValueText.text =  (boosted?"<color=#8DC1FFFF>":string.Empty) + targetAbility.BaseCoolDown.ToString() + "s" + (boosted?"</color>":string.Empty);
		statLines[count].SetColor( false );

		count++;

		if( hadDuration ){
			float value = currentInfo.AbilityStat[AbilityStatType.Duration];

			// Without upgrade resources, newValue equals value, so the change flag below comes out
			// false.
			float newValue = haveUpgradeResources?nextInfo.AbilityStat[AbilityStatType.Duration]:value;
		
			statLines[count].SetupView( AbilityStatType.Duration, value, newValue, value != newValue && haveUpgradeResources, false, boosted );
			count++;
		}
		else if( targetAbility.BaseDuration > 1.0f ) {
			statLines[count].SetupView( AbilityStatType.Duration, targetAbility.BaseDuration, 0.0f, false, false, boosted);
			count++;
		}
		
		foreach(KeyValuePair<AbilityStatType, float> pair in currentInfo.AbilityStat)
		{
			float value = pair.Value;
			float newValue = 0.0f;
			if(nextInfo.AbilityStat.ContainsKey(pair.Key)){
				newValue = nextInfo.AbilityStat[pair.Key];
			}

			// Duration was already drawn above, so it is skipped here to avoid a second line for
			// it.
			if( hadDuration && pair.Key == AbilityStatType.Duration )
				continue;

			// count indexes statLines directly, so the array needs an entry for every line drawn.
			AbilityStatLine line = statLines[count];

			bool isPercent = (pair.Key == AbilityStatType.CritPercent || 
				pair.Key == AbilityStatType.DamagePercent ||
				pair.Key == AbilityStatType.PPSBoostPercent);
			if (nextInfo.AbilityStat.ContainsKey(pair.Key) && haveUpgradeResources){
				line.SetupView(pair.Key, pair.Value, newValue, true, isPercent, boosted);
			}
			else{
				line.SetupView(pair.Key, pair.Value, 0.0f, false, isPercent, boosted);
			}

			// Lines sit two to a parent row, and a line at an even slot switches its row on; for
			// example, Cooldown 0, Duration 1, then the first stat at 2 turns on the second row.
			if(  count % 2 == 0 )
				line.transform.parent.gameObject.SetActive(true);

			count++;
		}

		// Leftover slots are hidden, and each even slot also turns its row off; with count 3, slot
		// 3 is hidden and slot 4 hides its row.
		for( int i = count; i < statLines.Length; i++ ){
			statLines[i].HideView();

			if( i % 2 == 0 )
				statLines[i].transform.parent.gameObject.SetActive(false);
		}
	}
	
	public void OnUpgradeButton(){
		if (targetAbility == null)
			return;
		
		// On success, the popup and the parent tab both redraw so levels and resources agree; on
		// failure, only an error sound plays.
		if(AbilityController.AttemptAbilityUpgrade(targetAbility)){
			UpdateView();
			parentTab.UpdateView();
			AudioManager.Play(ResourceManager.AudioLabel.UpgradeAbility);
		}else{
			AudioManager.Play(ResourceManager.AudioLabel.GenericError);
		}
	}
	
	public void OnUseButton()
	{
		parentTab.SetState(UIAbilityTab.AbilityTabState.Replacing);
		RemoveSelf();
	}
}
