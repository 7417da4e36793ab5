/*
 * Keeps one equipped-ability slot button in step with AbilityController: the slot is picked by
 * abilityIndex, and every refresh reads AbilitiesEquipped[abilityIndex] again rather than keeping
 * the ability. OnEnable subscribes to the controller's ability-change and deserialize events and
 * to the slot ability's own events, and OnDisable removes them. When the slot's ability changes,
 * the per-ability subscriptions move from the old ability to the new one, so the ability in the
 * slot drives the icon, stack badges, lock/empty overlays and the cooldown view. Tapping the
 * button activates the ability, or for an empty slot offers to equip one or open chests.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAbilityButton : MonoBehaviour
{
	/// <summary>
	/// Index into AbilityController.AbilitiesEquipped, also compared with
	/// CurrentAbilitySlotsUnlocked to decide the lock overlay.
	/// </summary>
	public int abilityIndex;

	public GameObject stackRoot;

	public GameObject topStackRoot;

	public GameObject lockRoot;

	public GameObject emptyRoot;

	public GameObject activeRoot;

	public Image abilityIcon;

	public Sprite emptyIcon;

	public TextMeshProUGUI stackableText;

	public TextMeshProUGUI topStackableText;

	public UIAbilityCooldownView cooldownView;

	public GameObject BuffParticleEffect;

	public GameObject ReloadParticleEffect;

	public ParticleSystem BuffUsedEffect;

	private Coroutine InUseCoroutine;

	private Coroutine CooldownCoroutine;

	private void OnEnable()
	{
		// OnDisable can look the ability up again, rather than remember it, because
		// PlayerController_OnAbilityChange moves the subscriptions whenever this slot gets a new
		// ability.
		Ability ability = AbilityController.AbilitiesEquipped[abilityIndex];
		AbilityController.OnAbilityChange += PlayerController_OnAbilityChange;
		AbilityController.OnAbilityControllerDeserialize += AbilityController_OnAbilityControllerDeserialize;
		SubscribeAbilityEvents(ability);
		if (ability != null)
		{
            abilityIcon.sprite = ability.AbilityIcon;
			cooldownView.SetTargetAbility(ability);
			UpdateView(ability.CurrentAbilityState);
			ShowLockedOrEmpty();
			UpdateStacksView();
		}
		else
		{
			ShowLockedOrEmpty();
			UpdateStacksView();
            abilityIcon.sprite = emptyIcon;
		}
	}

	private void OnDisable()
	{
		Ability ability = AbilityController.AbilitiesEquipped[abilityIndex];
		AbilityController.OnAbilityChange -= PlayerController_OnAbilityChange;
		AbilityController.OnAbilityControllerDeserialize -= AbilityController_OnAbilityControllerDeserialize;
		UnsubscribeAbilityEvents(ability);
	}

	private void SubscribeAbilityEvents(Ability ability)
	{
		if (ability == null)
		{
			return;
		}
		ability.OnAbilityIconUpdate += CurrentAbility_UpdateAbilityIcon;
		ability.OnAbilityStateChange += CheckChangedState;
		ability.OnStackableLevelChange += Ability_OnStackableLevelChange;
		ability.OnAbilityCooldownReduced += Ability_OnAbilityCooldownReduced;
		ability.OnAbilityActivateFail += Ability_OnAbilityActivateFail;
	}

	private void UnsubscribeAbilityEvents(Ability ability)
	{
		if (ability == null)
		{
			return;
		}
		ability.OnAbilityIconUpdate -= CurrentAbility_UpdateAbilityIcon;
		ability.OnAbilityStateChange -= CheckChangedState;
		ability.OnStackableLevelChange -= Ability_OnStackableLevelChange;
		ability.OnAbilityCooldownReduced -= Ability_OnAbilityCooldownReduced;
		ability.OnAbilityActivateFail -= Ability_OnAbilityActivateFail;
	}

	/// <summary>
	/// This handler runs for a change in any slot, so the first branch acts only when this slot now
	/// holds newAbility; an emptied slot just clears the cooldown view and refreshes the overlays.
	/// </summary>
	private void PlayerController_OnAbilityChange(Ability oldAbility, Ability newAbility)
	{
		Ability ability = AbilityController.AbilitiesEquipped[abilityIndex];
		if (ability == newAbility && newAbility != null)
		{
			UnsubscribeAbilityEvents(oldAbility);
			SubscribeAbilityEvents(newAbility);
			CurrentAbility_UpdateAbilityIcon();
			UpdateView(newAbility.CurrentAbilityState);
			cooldownView.SetTargetAbility(newAbility);
			ShowLockedOrEmpty();
		}
		if (ability == null)
		{
			cooldownView.SetTargetAbility(null);
			ShowLockedOrEmpty();
		}
	}

	public void Activate()
	{
		Ability ability = AbilityController.AbilitiesEquipped[abilityIndex];
		if (ability != null)
		{
			AbilityController.ActivateAbility(abilityIndex);
			return;
		}
		// An empty slot opens a two-button popup instead: the first button opens PlayerEquipMenu
		// on tab index 1, the second opens ChestScreen.
		UISimplePopup.CreatePopup_TwoButton("UI_POPUP/ABILITY_EMPTY_TITLE", "UI_POPUP/ABILITY_EMPTY_BODY", false, delegate
		{
			UIScreenManager.Instance.Show("PlayerEquipMenu");
			UITabbedWindow tabbedWindow = UIScreenManager.Instance.GetScreenComponent<UITabbedWindow>();
			tabbedWindow.ShowTabIndex(1);
		}, delegate
		{
			UIScreenManager.Instance.Show("ChestScreen");
		}, "UI_POPUP/ABILITY_EMPTY_EQUIP", "UI_POPUP/ABILITY_EMPTY_CHEST", true, true, string.Empty, string.Empty);
	}

	private void CurrentAbility_UpdateAbilityIcon()
	{
		Ability ability = AbilityController.AbilitiesEquipped[abilityIndex];
		if (ability != null)
		{
			abilityIcon.sprite = ability.AbilityIcon;
			return;
		}
		abilityIcon.sprite = emptyIcon;
		ShowLockedOrEmpty();
	}

	private void CheckChangedState(Ability.AbilityState oldState, Ability.AbilityState newState)
	{
		UpdateView(newState);
	}

	private void Ability_OnStackableLevelChange(int oldLevel, int newLevel)
	{
		// The pop only plays when the stack count rises; a drop just refreshes the badges.
		// stackRoot scales to 1.2 over 0.2 s, then the delayed second tween brings it back to 1
		// over the next 0.2 s.
		if (newLevel > oldLevel)
		{
			float popTime = 0.2f;
			float popScale = 1.2f;
			LeanTween.scale(stackRoot, Vector3.one * popScale, popTime).setEase(LeanTweenType.easeInOutCubic);
			LeanTween.scale(stackRoot, Vector3.one, popTime).setEase(LeanTweenType.easeInOutCubic).setDelay(popTime);
			Ability ability = AbilityController.AbilitiesEquipped[abilityIndex];
			float minTopScale = 1f;
			float maxTopScale = 2f;
			int growthStartLevel = 100;
			int growthEndLevel = 1000;
			float growth = 0f;
			float topScale = 1f;
			// Above 100 stacks the top badge grows linearly, reaching 2x at 1000 and clamped
			// there. Example: 550 stacks gives growth = 450/900 = 0.5, so scale 1.5.
			if (ability != null && ability.StackableUsageLevel > growthStartLevel)
			{
				growth = Mathf.Clamp((float)(ability.StackableUsageLevel - growthStartLevel) / (float)(growthEndLevel - growthStartLevel), 0f, 1f);
				topScale = Mathf.Lerp(minTopScale, maxTopScale, growth);
			}
			// The top badge pulses around its grown size topScale rather than 1, keeping its enlarged
			// scale after the pop.
			LeanTween.scale(topStackRoot, Vector3.one * popScale * topScale, popTime).setEase(LeanTweenType.easeInOutCubic);
			// Example: at 550 stacks topScale is 1.5, so the badge pops to 1.2 times 1.5, which is
			// 1.8, and settles at 1.5.
			LeanTween.scale(topStackRoot, Vector3.one * topScale, popTime).setEase(LeanTweenType.easeInOutCubic).setDelay(popTime);
		}
		UpdateStacksView();
	}

	/// <summary>
	/// showState is not read; both calls work from the slot's current ability.
	/// </summary>
	private void UpdateView(Ability.AbilityState showState)
	{
		UpdateStacksView();
		CurrentAbility_UpdateAbilityIcon();
	}

	/// <summary>
	/// With two slots unlocked, indices 0 and 1 hide the lock and index 2 shows it; higher indices
	/// keep whatever lock state they had. emptyRoot is finally set from whether the slot holds an
	/// ability, overriding the earlier assignments.
	/// </summary>
	private void ShowLockedOrEmpty()
	{
		int currentAbilitySlotsUnlocked = AbilityController.CurrentAbilitySlotsUnlocked;
		if (abilityIndex < currentAbilitySlotsUnlocked)
		{
			lockRoot.SetActive(false);
			emptyRoot.SetActive(false);
		}
		if (abilityIndex == currentAbilitySlotsUnlocked)
		{
			lockRoot.SetActive(true);
			emptyRoot.SetActive(false);
		}
		activeRoot.SetActive(true);
		Ability ability = AbilityController.AbilitiesEquipped[abilityIndex];
		emptyRoot.SetActive(null == ability);
	}

	private void UpdateStacksView()
	{
		Ability ability = AbilityController.AbilitiesEquipped[abilityIndex];
		if (ability == null)
		{
			stackableText.text = string.Empty;
			topStackableText.text = string.Empty;
			stackRoot.SetActive(false);
			topStackRoot.SetActive(false);
			return;
		}
		// The two badges never show together: 1 to 99 stacks fill the normal badge (42 gives
		// "+42"), and 100 or more move to the top badge (150 gives "+150") and hide the normal
		// one. Both also need a stackable, unlocked ability.
		bool showStacks = ability.IsStackableAbility && ability.StackableUsageLevel > 0 && ability.IsUnlocked();
		bool showTopStacks = ability.IsStackableAbility && ability.StackableUsageLevel > 99 && ability.IsUnlocked();
		string stacksText = (showStacks && !showTopStacks) ? ("+" + ability.StackableUsageLevel) : string.Empty;
		string topStacksText = (showStacks && showTopStacks) ? ("+" + ability.StackableUsageLevel) : string.Empty;
		if (null != stackableText)
		{
			bool showNormalBadge = !showTopStacks && showStacks;
			// SetActive is called only when the active state actually differs.
			if (stackRoot.activeSelf != showNormalBadge)
			{
				stackRoot.SetActive(showNormalBadge);
			}
			stackableText.text = stacksText;
		}
		if (null != topStackableText)
		{
			if (topStackRoot.activeSelf != showTopStacks)
			{
				topStackRoot.SetActive(showTopStacks);
			}
			topStackableText.text = topStacksText;
		}
	}

	/// <summary>
	/// Removing before adding leaves exactly one subscription per handler, since removing a handler
	/// that is not attached does nothing in C#.
	/// </summary>
	private void AbilityController_OnAbilityControllerDeserialize()
	{
		Ability ability = AbilityController.AbilitiesEquipped[abilityIndex];
		UnsubscribeAbilityEvents(ability);
		SubscribeAbilityEvents(ability);
		CurrentAbility_UpdateAbilityIcon();
		ShowLockedOrEmpty();
		UpdateStacksView();
		if (ability != null)
		{
			UpdateView(ability.CurrentAbilityState);
		}
	}

	private void Ability_OnAbilityCooldownReduced(int reduceSeconds)
	{
		// The button's world position is turned into screen space with the main camera, and y is
		// mirrored so it counts from the top edge; the floating text reads like "-5s".
		Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, base.transform.position);
		screenPoint.y = Screen.height - screenPoint.y;
		ResourceManager.GUI_pointsHUD.displayPickPlus("-" + reduceSeconds + "s", false, false, screenPoint, 2f);
	}

	private void Ability_OnAbilityActivateFail(string errorLocKey)
	{
		if (!string.IsNullOrEmpty(errorLocKey))
		{
			Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, base.transform.position);
			// The error text is centred horizontally and keeps the button's height.
			screenPoint.x = Screen.width * 0.5f;
			screenPoint.y = Screen.height - screenPoint.y;
			// errorLocKey is a localization key, resolved to display text here.
			string errorText = ScriptLocalization.Get(errorLocKey);
			ResourceManager.GUI_pointsHUD.displayPickPlus(errorText, false, false, screenPoint, 2f);
		}
	}
}
