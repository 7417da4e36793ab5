using UnityEngine;
using System;

/// <summary>
/// Abilities tab of the player menu: lists the abilities and, in Replacing state, swaps one into
/// the slot of replacingAbilityButton.
/// </summary>
public class UIAbilityTab : UISubcanvas
{
    public enum AbilityTabState
    {
        Normal,
        Replacing
    }

    public UIAbilityButtonv3 replacingAbilityButton;

    public AbilityTabState state { get; private set; }

    public void SetState(AbilityTabState newState)
    {
        throw new NotImplementedException();
    }

    public void UpdateView()
    {
        throw new NotImplementedException();
    }
}
