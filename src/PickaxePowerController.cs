using System;

/// <summary>
/// The active pickaxe's power: its state (active, ending, cooling down, ready) and its cooldown
/// timer, kept across pauses and saves.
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

    public static event Action<PowerState> PickaxePowerEvent;

    public static PowerState CurrentPowerState { get; private set; }
    public static float CurrentCooldown { get; set; }

    public static bool IsActive
    {
        get { throw new NotImplementedException(); }
    }

    public static void Init()
    {
        throw new NotImplementedException();
    }

    public static void SetState(PowerState newState)
    {
        throw new NotImplementedException();
    }

    public static void SetCoolDown(float cooldown)
    {
        throw new NotImplementedException();
    }

    public static void UpdateCooldownFromResume(DateTime lastResume)
    {
        throw new NotImplementedException();
    }

    public static void ResetProgressionAndPower()
    {
        throw new NotImplementedException();
    }

    public static void StopTimer()
    {
        throw new NotImplementedException();
    }
}
