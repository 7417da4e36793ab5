using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// One stat line of the ability info popup: the stat's name and value, and the next level's value
/// when an upgrade is affordable.
/// </summary>
public class AbilityStatLine : MonoBehaviour
{
    public Text abilityStatNameText;
    public Text abilityStatValueText;

    public void SetupView(AbilityStatType statType, float value, float newValue, bool showNewValue, bool isPercent, bool boosted)
    {
        throw new NotImplementedException();
    }

    public void SetColor(bool highlighted)
    {
        throw new NotImplementedException();
    }

    public void HideView()
    {
        throw new NotImplementedException();
    }
}
