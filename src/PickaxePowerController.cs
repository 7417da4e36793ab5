using System;
using UnityEngine;

/// <summary>
/// The active pickaxe's power: the player's hits charge it once it is ready (CooldownComplete);
/// charged, it sets the pickaxe on fire (Active: damage and PPS up) for its duration, then it ends
/// and cools down. The state and the cooldown run on the "PickaxePowerController" one-second timer
/// and are kept across pauses and saves (CurrentCooldown is saved).
/// </summary>
public static class PickaxePowerController
{
    public enum PowerState
    {
        CooldownComplete,
        Active,
        End,
        Cooldown
    }

    public const string TimerName = "PickaxePowerController";
    private const int CHARGE_HITS = 100;
    private const float BASE_DURATION = 15f;
    private const float BASE_COOLDOWN = 180f;
    private const float DAMAGE_PERCENT = 100f;
    private const float PPS_PERCENT = 100f;

    private static int m_charge;
    private static float m_activeLeft;

    public static event Action<PowerState> PickaxePowerEvent;

    public static PowerState CurrentPowerState { get; private set; }
    public static float CurrentCooldown { get; set; }

    public static bool IsActive
    {
        get { return CurrentPowerState == PowerState.Active; }
    }

    public static void Init()
    {
        TimerController.AddTimer(TimerName, 1f, false);
        TimerController.StartTimer(TimerName);
        TimerController.SubscribeToTimer(TimerName, OnTimerTick);
        GameData.TouchPickEvent += OnHit;
        GameData.SwingPickEvent += OnHit;
    }

    /// <summary>
    /// Active only from a charged power, End only from Active; an active power must end before it
    /// can be made ready again.
    /// </summary>
    public static void SetState(PowerState newState)
    {
        switch (newState)
        {
            case PowerState.Active:
                if (CurrentPowerState != PowerState.CooldownComplete)
                {
                    return;
                }
                m_charge = 0;
                m_activeLeft = BASE_DURATION + SkillSeconds(SkillType.PickaxePowerDuration);
                CurrentCooldown = Mathf.Max(1f, BASE_COOLDOWN - SkillSeconds(SkillType.PickaxePowerCooldown));
                StatController.UpdatePlayerStat(Stat.ActiveDamage, PowerState.Active, DAMAGE_PERCENT);
                StatController.UpdatePlayerStat(Stat.OverallPPSPercent, PowerState.Active, PPS_PERCENT);
                ResourceManager.mainGUI.ppsMultiplierEnabled = true;
                RecordsController.IncrementRecord(Record.PickaxePowerUses);
                Analytics.LogPickaxePower(PickaxeController.ActivePickaxe);
                break;
            case PowerState.End:
                if (CurrentPowerState != PowerState.Active)
                {
                    return;
                }
                RemoveFire();
                break;
            case PowerState.CooldownComplete:
                if (CurrentPowerState == PowerState.Active)
                {
                    return;
                }
                CurrentCooldown = 0f;
                break;
        }
        ChangeState(newState);
        if (newState == PowerState.End)
        {
            SetCoolDown(CurrentCooldown);
        }
    }

    /// <summary>
    /// A cooldown above zero cools the power down for that many seconds, otherwise it is ready.
    /// </summary>
    public static void SetCoolDown(float cooldown)
    {
        if (IsActive)
        {
            return;
        }
        CurrentCooldown = Mathf.Max(0f, cooldown);
        ChangeState(CurrentCooldown > 0f ? PowerState.Cooldown : PowerState.CooldownComplete);
    }

    /// <summary>
    /// Counts the time since lastResume against the running power and then the cooldown.
    /// </summary>
    public static void UpdateCooldownFromResume(DateTime lastResume)
    {
        float away = (float)(UnbiasedTime.Instance.UtcNow() - lastResume).TotalSeconds;
        if (away <= 0f)
        {
            return;
        }
        if (IsActive)
        {
            m_activeLeft -= away;
            if (m_activeLeft > 0f)
            {
                return;
            }
            away = -m_activeLeft;
            SetState(PowerState.End);
        }
        if (CurrentPowerState == PowerState.Cooldown)
        {
            SetCoolDown(CurrentCooldown - away);
        }
    }

    /// <summary>
    /// A new pickaxe or a prestige: the charge starts over and the power is ready, any fire put out.
    /// </summary>
    public static void ResetProgressionAndPower()
    {
        m_charge = 0;
        if (IsActive)
        {
            RemoveFire();
        }
        CurrentCooldown = 0f;
        ChangeState(PowerState.CooldownComplete);
    }

    public static void StopTimer()
    {
        TimerController.StopAndUnsubscribe(TimerName, OnTimerTick);
    }

    private static void ChangeState(PowerState newState)
    {
        if (CurrentPowerState == newState)
        {
            return;
        }
        CurrentPowerState = newState;
        if (PickaxePowerEvent != null)
        {
            PickaxePowerEvent(newState);
        }
    }

    private static void RemoveFire()
    {
        StatController.RemoveStatModifier(Stat.ActiveDamage, PowerState.Active);
        StatController.RemoveStatModifier(Stat.OverallPPSPercent, PowerState.Active);
        // The PPS potion shows the same multiplier while it runs.
        ResourceManager.mainGUI.ppsMultiplierEnabled = AbilityController.AbilityCollection[AbilityType.PPSBoostPotion].CurrentAbilityState == Ability.AbilityState.InUse;
    }

    private static float SkillSeconds(SkillType skill)
    {
        return SkillController.Instance != null ? SkillController.GetSkillData(skill).StatValue() : 0f;
    }

    private static void OnHit(double picks, string picksText, bool isCrit, double damage)
    {
        if (CurrentPowerState == PowerState.CooldownComplete && ++m_charge >= CHARGE_HITS)
        {
            SetState(PowerState.Active);
        }
    }

    private static void OnTimerTick()
    {
        if (IsActive)
        {
            m_activeLeft -= 1f;
            if (m_activeLeft <= 0f)
            {
                SetState(PowerState.End);
            }
        }
        else if (CurrentPowerState == PowerState.Cooldown)
        {
            SetCoolDown(CurrentCooldown - 1f);
        }
    }
}
