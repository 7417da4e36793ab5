using UnityEngine;
using System;

/// <summary>
/// The expanding explosion ability (AbilityType.Potato).
/// </summary>
public class ExpandingExplosionAbility : Ability
{
    public ExpandingExplosionAbility(int baseCoolDownValue) : base(baseCoolDownValue)
    {
        CurrentAbility = AbilityType.Potato;
        AbilityIcon = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);
        Rarity = Rarity.Epic;

        PopulateLocalization();

        // Max level and level table (AbilityLevelCollection) still to come.
        throw new NotImplementedException();
    }

    public override bool ActivateAbility()
    {
        throw new NotImplementedException();
    }
}
