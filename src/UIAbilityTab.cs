using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Abilities tab of the player menu: the equipped slots (slotButtons, one per ability slot) and
/// the list of the other abilities (copies of abilityButtonTemplate under listRoot). In Replacing
/// state the slots wobble and a tapped slot takes the ability of replacingAbilityButton.
/// </summary>
public class UIAbilityTab : UISubcanvas
{
    public enum AbilityTabState
    {
        Normal,
        Replacing
    }

    public UIAbilityButtonv3 replacingAbilityButton;
    public UIAbilityButtonv3[] slotButtons;
    public UIAbilityButtonv3 abilityButtonTemplate;
    public Transform listRoot;

    private readonly List<UIAbilityButtonv3> m_listButtons = new List<UIAbilityButtonv3>();

    public AbilityTabState state { get; private set; }

    protected override void Activate()
    {
        base.Activate();
        AbilityController.OnAbilityChange += OnAbilityChange;
        AbilityController.OnAbilitySlotChange += UpdateView;
        UpdateView();
    }

    protected override void Deactivate()
    {
        base.Deactivate();
        AbilityController.OnAbilityChange -= OnAbilityChange;
        AbilityController.OnAbilitySlotChange -= UpdateView;
        SetState(AbilityTabState.Normal);
    }

    public void SetState(AbilityTabState newState)
    {
        state = newState;
        foreach (UIAbilityButtonv3 slot in slotButtons)
        {
            if (newState == AbilityTabState.Replacing)
            {
                slot.SetWobbleState();
            }
            else
            {
                slot.SetNormalState();
            }
        }
        foreach (UIAbilityButtonv3 entry in m_listButtons)
        {
            if (newState == AbilityTabState.Replacing)
            {
                entry.SetDisabledState();
            }
            else
            {
                entry.SetNormalState();
            }
        }
    }

    /// <summary>
    /// The unlocked slots show the equipped abilities; the list shows every other ability, locked
    /// ones too, in the collection's order.
    /// </summary>
    public void UpdateView()
    {
        for (int i = 0; i < slotButtons.Length; i++)
        {
            slotButtons[i].gameObject.SetActive(i < AbilityController.CurrentAbilitySlotsUnlocked);
            slotButtons[i].targetAbility = AbilityController.AbilitiesEquipped[i];
            slotButtons[i].UpdateView();
        }

        int count = 0;
        foreach (Ability ability in AbilityController.AbilityCollection.Values)
        {
            if (Array.IndexOf(AbilityController.AbilitiesEquipped, ability) != -1)
            {
                continue;
            }
            if (count == m_listButtons.Count)
            {
                m_listButtons.Add(Instantiate(abilityButtonTemplate, listRoot, false));
            }
            m_listButtons[count].gameObject.SetActive(true);
            m_listButtons[count].targetAbility = ability;
            m_listButtons[count].UpdateView();
            count++;
        }
        for (int i = count; i < m_listButtons.Count; i++)
        {
            m_listButtons[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A swap made by the tab's own buttons (Replacing state) updates those buttons itself.
    /// </summary>
    private void OnAbilityChange(Ability oldAbility, Ability newAbility)
    {
        if (state == AbilityTabState.Normal)
        {
            UpdateView();
        }
    }
}
