using UnityEngine;
using System;

/// <summary>
/// The enchant spell ability (AbilityType.EnchantSpell).
/// </summary>
public class EnchantSpell : Ability
{
    public EnchantSpell(int baseCoolDownValue) : base(baseCoolDownValue)
    {
        CurrentAbility = AbilityType.EnchantSpell;
        AbilityIcon = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);
        Rarity = Rarity.Common;

        PopulateLocalization();

        // Max level and level table (AbilityLevelCollection) still to come.
        throw new NotImplementedException();
    }

    public override bool ActivateAbility()
    {
        throw new NotImplementedException();
    }
}
