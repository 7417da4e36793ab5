/*
 * Drives one ability card in the ability tab: UpdateView paints the icon, upgrade progress, lock,
 * coming-soon and "new" markers from targetAbility, and assigning targetAbility also retargets the
 * cooldown view. Clicks depend on parentTab's state: in Normal state a click opens the info popup
 * and records this card as parentTab.replacingAbilityButton. A later click in Replacing state
 * equips that recorded ability in this card's place and swaps the two cards' abilities. Visual
 * states such as wobble, normal and disabled are raised through inspector-wired EventTrigger
 * events.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIAbilityButtonv3 : MonoBehaviour
{
	private const string c_wobbleAnimName = "Wobble";

	private const string c_normalAnimName = "UISitStill";

	public Image icon;

	public Text upgradeAmountText;

	public GameObject fillRoot;

	public Image fillbarImage;

	public GameObject lockRoot;

	public Image disableColor;

	public GameObject comingSoonRoot;

	public GameObject[] newMessageRoot;

	public Sprite emptySpriteIcon;

	public UIAbilityTab parentTab;

	public UIAbilityCooldownView cooldownView;

	public EventTrigger.TriggerEvent OnButtonReplaceTrigger;

	public EventTrigger.TriggerEvent OnDisableTrigger;

	public EventTrigger.TriggerEvent OnNormalizeTrigger;

	public EventTrigger.TriggerEvent OnWobbleTrigger;

	public EventTrigger.TriggerEvent OnForceNormalState;

	private static Color s_readyColor = Color.green;

	private static Color s_notreadyColor = Color.blue;

	/// <summary>
	/// Shared by every card: the popup appears on the sixth error click across all cards, after
	/// which the count restarts at zero.
	/// </summary>
	private static int s_errorCount = 0;

	private Ability m_targetAbility;

	public Ability targetAbility
	{
		get
		{
			return m_targetAbility;
		}
		set
		{
			m_targetAbility = value;
			cooldownView.SetTargetAbility(m_targetAbility);
		}
	}

	public void OnActivate()
	{
		// Clearing alpha makes the disabled tint invisible without deactivating the image.
		if (null != disableColor)
		{
			Color color = disableColor.color;
			color.a = 0f;
			disableColor.color = color;
		}
		icon.transform.localScale = Vector3.one;
		UpdateView();
	}

	public void UpdateView()
	{
		if (targetAbility == null)
		{
			fillRoot.SetActive(false);
			icon.sprite = emptySpriteIcon;
			comingSoonRoot.SetActive(false);
			for (int i = 0; i < newMessageRoot.Length; i++)
			{
				newMessageRoot[i].SetActive(false);
			}
		}
		else
		{
			icon.sprite = targetAbility.AbilityIcon;
			upgradeAmountText.text = targetAbility.Quantity + "/" + targetAbility.NextLevelQuantityCost;
			// Example: 3 of 10 gives "3/10" and a fill of 0.3.
			fillbarImage.fillAmount = (float)targetAbility.Quantity / (float)targetAbility.NextLevelQuantityCost;
			bool isUnlocked = targetAbility.IsUnlocked();
			bool isMaxLevel = targetAbility.IsMaxLevel();
			bool isComingSoon = targetAbility.IsComingSoon;
			// The progress bar only shows for unlocked, below-max abilities that are not coming
			// soon; coming-soon abilities show their own root instead of the lock.
			fillRoot.SetActive(isUnlocked && !isMaxLevel && !isComingSoon);
			for (int i = 0; i < newMessageRoot.Length; i++)
			{
				bool showNew = targetAbility.IsNew && targetAbility.IsUnlocked();
				if (newMessageRoot[i].activeSelf != showNew)
				{
					newMessageRoot[i].SetActive(showNew);
				}
			}
			lockRoot.SetActive(!isUnlocked && !isComingSoon);
			comingSoonRoot.SetActive(isComingSoon);
		}
	}

	public void OnErrorClick()
	{
		s_errorCount++;
		if (s_errorCount > 5)
		{
			s_errorCount = 0;
			UISimplePopup.CreatePopup("UI_POPUP/ABILITY_LOCKED_TITLE", "UI_POPUP/ABILITY_LOCKED_BODY", true, null);
		}
	}

	public void OnButtonClick()
	{
		if (null == parentTab)
		{
			return;
		}
		if (parentTab.state == UIAbilityTab.AbilityTabState.Replacing)
		{
			// The card recorded when the info popup was opened holds the ability being moved.
			Ability currentAbility = parentTab.replacingAbilityButton.targetAbility;
			if (targetAbility == null)
			{
				// Moving into an empty card: EquipAbility gets the moved ability's type and None,
				// and the source card receives null, which hides it through SwapForAbility.
				AbilityController.EquipAbility(currentAbility.CurrentAbility, AbilityType.None);
				parentTab.SetState(UIAbilityTab.AbilityTabState.Normal);
				parentTab.replacingAbilityButton.SwapForAbility(targetAbility);
				SwapForAbility(currentAbility);
			}
			else
			{
				// The swap is refused while this card's ability is not Ready or the moved ability
				// still has cooldown; the tab returns to Normal either way.
				if (targetAbility.CurrentAbilityState != Ability.AbilityState.Ready || currentAbility.CoolDown > 0)
				{
					UISimplePopup.CreatePopup("UI_POPUP/ABILITY_EQUIP_COOLDOWN_TITLE", "UI_POPUP/ABILITY_EQUIP_COOLDOWN_BODY", true, null);
					parentTab.SetState(UIAbilityTab.AbilityTabState.Normal);
					return;
				}
				AbilityController.EquipAbility(currentAbility.CurrentAbility, targetAbility.CurrentAbility);
				parentTab.SetState(UIAbilityTab.AbilityTabState.Normal);
				parentTab.replacingAbilityButton.SwapForAbility(targetAbility);
				SwapForAbility(currentAbility);
			}
		}
		else
		{
			if (targetAbility == null)
			{
				UISimplePopup.CreatePopup("UI_POPUP/ABILITY_NOTHING_TITLE", "UI_POPUP/ABILITY_NOTHING_BODY", false, null);
				return;
			}
			if (targetAbility.IsComingSoon)
			{
				UISimplePopup.CreatePopup("UI_POPUP/COMING_SOON_TITLE", "UI_POPUP/COMING_SOON_BODY_ABILITY", false, null);
				return;
			}
			if (targetAbility.IsNew)
			{
				targetAbility.IsNew = false;
				UpdateView();
			}
			UIScreenManager.Instance.Show("AbilityInfoPopup");
			UIAbilityInfoPopup infoPopup = UIScreenManager.Instance.GetScreenComponent<UIAbilityInfoPopup>();
			if (null != infoPopup)
			{
				infoPopup.targetAbility = targetAbility;
				infoPopup.parentTab = parentTab;
				// Recording this card lets a later click in Replacing state know which ability is
				// being moved.
				parentTab.replacingAbilityButton = this;
				infoPopup.UpdateView();
			}
		}
	}

	public void SetWobbleState()
	{
		// Only empty cards, or unlocked abilities that are off cooldown, wobble.
		if (base.isActiveAndEnabled && (targetAbility == null || (targetAbility.IsUnlocked() && targetAbility.CoolDown <= 0)))
		{
			InvokeTrigger(OnWobbleTrigger);
		}
	}

	public void SetNormalState()
	{
		if (base.isActiveAndEnabled)
		{
			InvokeTrigger(OnNormalizeTrigger);
		}
	}

	public void SetDisabledState()
	{
		if (base.isActiveAndEnabled)
		{
			InvokeTrigger(OnDisableTrigger);
		}
	}

	/// <summary>
	/// Unlike the other state setters, this one fires even when the card is inactive.
	/// </summary>
	public void SetStartState()
	{
		InvokeTrigger(OnForceNormalState);
	}

	public void SwapForAbility(Ability p_abilityData)
	{
		if (p_abilityData == null)
		{
			base.gameObject.SetActive(false);
			return;
		}
		targetAbility = p_abilityData;
		InvokeTrigger(OnButtonReplaceTrigger);
	}

	public void DelayUpdateView(float p_delay)
	{
		StartCoroutine(CoroutineUtility.SimpleTimer(p_delay, UpdateView));
	}

	/// <summary>
	/// The event data carries this card as selectedObject, so listeners can tell which card fired.
	/// </summary>
	private void InvokeTrigger(EventTrigger.TriggerEvent trigger)
	{
		BaseEventData baseEventData = new BaseEventData(EventSystem.current);
		baseEventData.selectedObject = base.gameObject;
		trigger.Invoke(baseEventData);
	}
}
