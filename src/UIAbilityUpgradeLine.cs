/*
 * Shows one ability's upgrade row: name, level with boosts, rarity tier, description and progress
 * toward the next level, all read from targetAbility. Assigning targetAbility moves the
 * OnAbilityUpgrade subscription to the new ability and redraws, and the enable and disable
 * handlers attach and detach it so upgrades refresh the row while it is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAbilityUpgradeLine : MonoBehaviour
{
	public const string BOOST_COLOR_CODE = "8DC1FFFF";
	public static Color BOOST_COLOR = new Color(0.55f, 0.76f, 1f);

	public Text upgradeAmountText;

	public Image fillbarImage;

	public Image icon;

	public Text abilityLevel;

	public Text abilityName;

	public Text costText;

	public Text descriptionText;

	public Text tierText;

	public GameObject lineRoot;

	public GameObject lockedRoot;

	private Ability m_targetAbility;

	public Ability targetAbility
	{
		get
		{
			return m_targetAbility;
		}
		set
		{
			// Only the previous ability is unsubscribed; value is dereferenced right away, so it
			// must not be null.
			if (m_targetAbility != null)
			{
				m_targetAbility.OnAbilityUpgrade -= UpdateDisplay;
			}
			m_targetAbility = value;
			m_targetAbility.OnAbilityUpgrade += UpdateDisplay;
			UpdateDisplay();
		}
	}

	private void OnEnable()
	{
		// OnDisable let go of the upgrade event; unsubscribing first keeps a target set while
		// disabled from being subscribed twice.
		if (targetAbility != null)
		{
			targetAbility.OnAbilityUpgrade -= UpdateDisplay;
			targetAbility.OnAbilityUpgrade += UpdateDisplay;
		}
		UpdateDisplay();
	}

	private void OnDisable()
	{
		if (targetAbility != null)
		{
			targetAbility.OnAbilityUpgrade -= UpdateDisplay;
		}
	}

	public void UpdateDisplay()
	{
		if (targetAbility == null)
		{
			return;
		}
		Ability ability = targetAbility;
		bool isLocked = !ability.IsUnlocked();
		lockedRoot.SetActive(isLocked);
		icon.sprite = targetAbility.AbilityIcon;
		abilityName.text = I2.Loc.ScriptLocalization.Get(ability.AbilityNameKey);
		string levelText = string.Empty;
		if (!isLocked)
		{
			levelText = "Level " + ability.RawLevel;
			abilityLevel.color = Color.white;
			// Example: RawLevel 4 with BoostedLevel 1 and BuffedLevel 2 reads "Level 4(+3)" in
			// BOOST_COLOR; with no bonus it stays "Level 4" in white, and locked rows show no
			// level.
			if (ability.BoostedLevel > 0 || ability.BuffedLevel > 0)
			{
				levelText = levelText + "(+" + (ability.BoostedLevel + ability.BuffedLevel) + ")";
				abilityLevel.color = BOOST_COLOR;
			}
		}
		abilityLevel.text = levelText;
		descriptionText.text = I2.Loc.ScriptLocalization.Get(ability.AbilityDescriptionKey);
		tierText.text = Localizer.GetLocalString(ability.Rarity);
		tierText.color = ability.GetRarityColor();
		upgradeAmountText.text = targetAbility.Quantity + "/" + targetAbility.NextLevelQuantityCost;
		fillbarImage.fillAmount = (float)targetAbility.Quantity / (float)targetAbility.NextLevelQuantityCost;
		bool isMaxLevel = targetAbility.IsMaxLevel();
		// The line is hidden at max level and shown otherwise, toggled only when its state
		// differs.
		if (null != lineRoot && isMaxLevel == lineRoot.activeSelf)
		{
			lineRoot.SetActive(!isMaxLevel);
		}
	}

	public void OnInfoButton()
	{
		if (!(targetAbility == null))
		{
			ResourceManager.PopupViewController.ShowPopup(new AbilityInfoPopup(targetAbility), true);
		}
	}

	public void OnUpgradeButton()
	{
		if (targetAbility == null)
		{
			return;
		}
		// A zero cost upgrades at once; any other cost first asks for confirmation in a
		// SpendRunicPopup whose title names the next level, so RawLevel 4 gives "Level 5".
		if (targetAbility.NextLevelQuantityCost == 0)
		{
			AbilityController.AttemptAbilityUpgrade(targetAbility);
		}
		else
		{
			string abilityName = I2.Loc.ScriptLocalization.Get(targetAbility.AbilityShortNameKey) + " Level " + (targetAbility.RawLevel + 1);
			ResourceManager.PopupViewController.ShowPopup(new SpendRunicPopup(abilityName, targetAbility.NextLevelQuantityCost, delegate
			{
				AbilityController.AttemptAbilityUpgrade(targetAbility);
			}, false), false);
		}
		// On the popup path the upgrade has not happened yet at this point; the OnAbilityUpgrade
		// handler redraws again if the ability raises that event.
		UpdateDisplay();
	}
}
