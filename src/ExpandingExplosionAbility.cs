using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The expanding explosion ability (AbilityType.Potato): a blast that breaks the current block and
/// spreads through the next ones, AdditionalBlock blocks in all.
/// </summary>
public class ExpandingExplosionAbility : Ability
{
    private const int EXPLOSION_MAX_LEVEL = 10;
    private const float BREAK_INTERVAL = 0.1f;
    private static readonly int[] s_upgradeCosts = { 1, 2, 4, 10, 20, 40, 100, 200, 400, 800, 1500, 3000, 6000, 12000, 24000 };

    public ExpandingExplosionAbility(int baseCoolDownValue) : base(baseCoolDownValue)
    {
        CurrentAbility = AbilityType.Potato;
        AbilityIcon = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);
        Rarity = Rarity.Epic;
        dropTier = 2;
        Duration = BREAK_INTERVAL;
        BaseDuration = BREAK_INTERVAL;

        PopulateLocalization();

        SetMaxLevel(EXPLOSION_MAX_LEVEL);
        // 3 blocks at level 1, two more a level.
        for (int level = 1; level <= s_upgradeCosts.Length; level++)
        {
            AbilityLevelCollection.Add(level, new AbilityLevelStruct()
            {
                AbilityStat = new Dictionary<AbilityStatType, float>() { { AbilityStatType.AdditionalBlock, 1 + 2 * level } },
                AmountToUpgrade = s_upgradeCosts[level - 1]
            });
        }
    }

    public override bool ActivateAbility()
    {
        bool success = base.ActivateAbility();
        if (success)
        {
            BlockLevelManager.BreakBlocks((int)GetAbilityStatTypeValue(AbilityStatType.AdditionalBlock), BREAK_INTERVAL);
        }
        return success;
    }
}
