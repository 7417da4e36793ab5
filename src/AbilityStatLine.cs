using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One stat line of the ability info popup: the stat's name and value, and the next level's value
/// when an upgrade is affordable.
/// </summary>
public class AbilityStatLine : MonoBehaviour
{
    public Text abilityStatNameText;
    public Text abilityStatValueText;

    /// <summary>
    /// A boosted level shows in the boost colour; showNewValue adds "> next value" and highlights
    /// the line.
    /// </summary>
    public void SetupView(AbilityStatType statType, float value, float newValue, bool showNewValue, bool isPercent, bool boosted)
    {
        gameObject.SetActive(true);
        string unit = isPercent ? "%" : string.Empty;
        abilityStatNameText.text = Localizer.GetLocalString(statType);
        abilityStatValueText.text = value + unit + (showNewValue ? " > " + newValue + unit : string.Empty);
        SetColor(showNewValue);
        if (boosted)
        {
            abilityStatNameText.color = UIAbilityUpgradeLine.BOOST_COLOR;
            abilityStatValueText.color = UIAbilityUpgradeLine.BOOST_COLOR;
        }
    }

    public void SetColor(bool highlighted)
    {
        abilityStatNameText.color = Color.white;
        abilityStatValueText.color = highlighted ? Color.green : Color.white;
    }

    public void HideView()
    {
        gameObject.SetActive(false);
    }
}
