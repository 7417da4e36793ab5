/*
 * Draws the in-use and cooldown rings and countdown text for one ability. SetTargetAbility and
 * OnEnable hook the ability's state-change event, and each state change goes through UpdateView,
 * which stops any running loop and starts the matching per-frame coroutine, or none for Ready and
 * Locked. Each loop eases its ring toward the value one second ahead over c_tickTime, using the CD
 * or Dur tick fields for start value, target and start time.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAbilityCooldownView : MonoBehaviour
{
	public GameObject inUseRoot;

	public GameObject cooldownRoot;

	public Image durationCircleIndicator;

	public Image cooldownCircleIndicator;

	public TextMeshProUGUI durationText;

	public TextMeshProUGUI cooldownText;

	public TextMeshProUGUI cooldownTextBigDigit;

	private Ability targetAbility;

	/// <summary>
	/// The tick fields hold the current easing span: the value and Time.time at its start, and the
	/// value it eases to.
	/// </summary>
	private float m_targetTickValueCD;

	private float m_lastTickValueCD;

	private float m_lastTickTimeCD;

	private float m_targetTickValueDur;

	private float m_lastTickValueDur;

	private float m_lastTickTimeDur;

	private const float c_tickTime = 1f;

	private Coroutine InUseCoroutine;

	private Coroutine CooldownCoroutine;

	public void SetTargetAbility(Ability p_ability)
	{
		// Moves the single state-change subscription from the old ability to the new one; a null
		// target keeps no subscription and leaves the rings as they were.
		UnsubscribeAbilityEvents(targetAbility);
		targetAbility = p_ability;
		SubscribeAbilityEvents(targetAbility);
		if (targetAbility != null)
		{
			UpdateView(targetAbility.CurrentAbilityState);
		}
	}

	private void OnEnable()
	{
		// OnDisable let go of the ability's events; unsubscribing first keeps a target set while
		// disabled from being subscribed twice.
		UnsubscribeAbilityEvents(targetAbility);
		SubscribeAbilityEvents(targetAbility);
		if (targetAbility != null)
		{
			UpdateView(targetAbility.CurrentAbilityState, p_forceSet: true);
		}
	}

	private void OnDisable()
	{
		UnsubscribeAbilityEvents(targetAbility);
	}

	private void SubscribeAbilityEvents(Ability ability)
	{
		if (ability != null)
		{
			ability.OnAbilityStateChange += CheckChangedState;
		}
	}

	private void UnsubscribeAbilityEvents(Ability ability)
	{
		if (ability != null)
		{
			ability.OnAbilityStateChange -= CheckChangedState;
		}
	}

	private void CheckChangedState(Ability.AbilityState oldState, Ability.AbilityState newState)
	{
		UpdateView(newState);
	}

	public void UpdateView(Ability.AbilityState showState, bool p_forceSet = false)
	{
		// Stopping everything first keeps at most one loop writing the rings; Ready and Locked
		// start nothing and end with both roots hidden.
		StopAllCoroutines();
		switch (showState)
		{
		case Ability.AbilityState.Ready:
			break;
		case Ability.AbilityState.InUse:
			if (InUseCoroutine != null)
			{
				StopCoroutine(InUseCoroutine);
			}
			// Coroutines cannot be started on an inactive object, so a hidden view only toggles
			// its roots, and OnEnable restarts the loop later with p_forceSet.
			if (base.gameObject.activeInHierarchy)
			{
				InUseCoroutine = StartCoroutine(DoInUse(p_forceSet));
			}
			break;
		case Ability.AbilityState.OnCoolDown:
			if (CooldownCoroutine != null)
			{
				StopCoroutine(CooldownCoroutine);
			}
			if (p_forceSet)
			{
				// Snapping the fill avoids showing a stale value before the first easing step.
				cooldownCircleIndicator.fillAmount = GetCooldownCirclePercent();
			}
			if (base.gameObject.activeInHierarchy)
			{
				CooldownCoroutine = StartCoroutine(DoCooldown());
			}
			break;
		case Ability.AbilityState.Locked:
			break;
		}
		inUseRoot.SetActive(showState == Ability.AbilityState.InUse);
		cooldownRoot.SetActive(showState == Ability.AbilityState.OnCoolDown);
	}

	private IEnumerator DoCooldown()
	{
		Ability currentAbility = targetAbility;
		WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();
		if (currentAbility == null)
		{
			yield break;
		}
		bool wasBigDigit = currentAbility.CoolDownTextBig;
		cooldownText.gameObject.SetActive(!wasBigDigit);
		cooldownTextBigDigit.gameObject.SetActive(wasBigDigit);
		m_targetTickValueCD = GetCooldownCirclePercent(0);
		while (true)
		{
			// Offset 1 looks one second ahead: CoolDown 10 of BaseCoolDown 20 gives 0.5 now and
			// 0.55 here. When that target moves, a new one-second ease starts from the previous
			// target; Mathf.Lerp clamps its factor, so the fill holds at the target until the next
			// change.
			float cooltimePercent = GetCooldownCirclePercent(1);
			if (cooltimePercent != m_targetTickValueCD)
			{
				m_lastTickTimeCD = Time.time;
				m_lastTickValueCD = m_targetTickValueCD;
				m_targetTickValueCD = cooltimePercent;
			}
			cooltimePercent = Mathf.Lerp(m_lastTickValueCD, m_targetTickValueCD, (Time.time - m_lastTickTimeCD) / c_tickTime);
			cooldownCircleIndicator.fillAmount = cooltimePercent;
			// The plain and big-digit texts swap whenever CoolDownTextBig flips mid-cooldown.
			if (wasBigDigit != currentAbility.CoolDownTextBig)
			{
				wasBigDigit = currentAbility.CoolDownTextBig;
				cooldownText.gameObject.SetActive(!wasBigDigit);
				cooldownTextBigDigit.gameObject.SetActive(wasBigDigit);
			}
			if (cooldownText.isActiveAndEnabled)
			{
				cooldownText.text = currentAbility.CoolDownText;
			}
			if (cooldownTextBigDigit.isActiveAndEnabled)
			{
				cooldownTextBigDigit.text = currentAbility.CoolDownText;
			}
			yield return waitFrame;
		}
	}

	private float GetCooldownCirclePercent(int p_offset = 0)
	{
		if (targetAbility == null)
		{
			return 0f;
		}
		Ability ability = targetAbility;
		float remainingCoolDown = ability.CoolDown - p_offset;
		float baseCoolDown = ability.BaseCoolDown;
		float remainingPercent = remainingCoolDown / baseCoolDown;
		// The cooldown ring fills up as time passes, while the in-use ring from
		// GetInUseCirclePercent drains.
		return 1f - remainingPercent;
	}

	private float GetInUseCirclePercent(int p_offset = 0)
	{
		if (targetAbility == null)
		{
			return 0f;
		}
		Ability ability = targetAbility;
		float remainingDuration = ability.Duration - p_offset;
		float baseDuration = ability.BaseDuration;
		// Example: Duration 5 of BaseDuration 10 gives 0.5, and offset 1 gives 0.4.
		return remainingDuration / baseDuration;
	}

	private IEnumerator DoInUse(bool p_startFromCurrentValue = false)
	{
		Ability currentAbility = targetAbility;
		WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();
		if (currentAbility == null)
		{
			yield break;
		}
		m_targetTickValueDur = GetInUseCirclePercent(0);
		// On a forced start the first ease begins from the actual current duration instead of what
		// the ring last showed; later eases start from the displayed fill.
		bool firstTick = p_startFromCurrentValue;
		while (true)
		{
			float durationPercent = GetInUseCirclePercent(1);
			if (durationPercent != m_targetTickValueDur || firstTick)
			{
				m_lastTickTimeDur = Time.time;
				m_lastTickValueDur = (firstTick ? GetInUseCirclePercent(0) : durationCircleIndicator.fillAmount);
				m_targetTickValueDur = durationPercent;
				firstTick = false;
			}
			durationPercent = Mathf.Lerp(m_lastTickValueDur, m_targetTickValueDur, (Time.time - m_lastTickTimeDur) / c_tickTime);
			durationCircleIndicator.fillAmount = durationPercent;
			if (durationText.isActiveAndEnabled)
			{
				durationText.text = currentAbility.DurationText;
			}
			yield return waitFrame;
		}
	}
}
