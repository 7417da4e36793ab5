using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The enchant spell ability (AbilityType.EnchantSpell): enchants the pickaxe so its idle hits
/// (PassiveDamage) deal DamagePercent more for Duration seconds.
/// </summary>
public class EnchantSpell : Ability
{
    private const int ENCHANT_MAX_LEVEL = 10;
    private static readonly int[] s_upgradeCosts = { 1, 2, 4, 10, 20, 40, 100, 200, 400, 800, 1500, 3000, 6000, 12000, 24000 };

    public EnchantSpell(int baseCoolDownValue) : base(baseCoolDownValue)
    {
        CurrentAbility = AbilityType.EnchantSpell;
        AbilityIcon = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);
        Rarity = Rarity.Common;

        PopulateLocalization();

        SetMaxLevel(ENCHANT_MAX_LEVEL);
        // Duration grows 2 s and the bonus 10 points a level; entries past the max level serve
        // boosted and buffed levels.
        for (int level = 1; level <= s_upgradeCosts.Length; level++)
        {
            AbilityLevelCollection.Add(level, new AbilityLevelStruct()
            {
                AbilityStat = new Dictionary<AbilityStatType, float>() { { AbilityStatType.Duration, 18 + 2 * level }, { AbilityStatType.DamagePercent, 10 * level } },
                AmountToUpgrade = s_upgradeCosts[level - 1]
            });
        }
    }

    public override bool ActivateAbility()
    {
        bool success = base.ActivateAbility();
        if (success)
        {
            StatController.UpdatePlayerStat(Stat.PassiveDamage, AbilityType.EnchantSpell, GetAbilityStatTypeValue(AbilityStatType.DamagePercent));
            OnAbilityStateChange += RemoveEnchant;
        }
        return success;
    }

    private void RemoveEnchant(AbilityState oldState, AbilityState newState)
    {
        if (oldState == AbilityState.InUse && newState == AbilityState.OnCoolDown)
        {
            StatController.RemoveStatModifier(Stat.PassiveDamage, AbilityType.EnchantSpell);
            OnAbilityStateChange -= RemoveEnchant;
        }
    }
}
