using System;
using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// Localization terms for the game's enum values, and the parameter names that the terms use.
/// </summary>
public static class Localizer
{
    public const string NUM_KEY = "NUM";
    public const string ONE_KEY = "ONE";
    public const string TWO_KEY = "TWO";
    public const string PLATFORM_KEY = "PLATFORM";
    public const string EMPTY_TERM = "UI_MENUS/EMPTY";
    public const string TWO_COMBO_TERM = "UI_MENUS/TWO_COMBO";

    // Categories whose terms the code also names directly; any other enum's category is its type name.
    private static readonly Dictionary<Type, string> s_categories = new Dictionary<Type, string>
    {
        { typeof(Biomes), "BIOMES/" },
        { typeof(ChestSize), "CHEST_OPEN/CHEST_" },
        { typeof(AbilityType), "ABILITY/ABILITY_" }
    };

    /// <summary>
    /// "CATEGORY/VALUE" in capitals: Biomes.Desert gives "BIOMES/DESERT", Rarity.Epic "RARITY/EPIC".
    /// </summary>
    public static string GetTermKey(Enum p_value)
    {
        string category;
        if (!s_categories.TryGetValue(p_value.GetType(), out category))
        {
            category = p_value.GetType().Name.ToUpperInvariant() + "/";
        }
        return category + p_value.ToString().ToUpperInvariant();
    }

    public static string GetLocalString(Enum p_value)
    {
        return ScriptLocalization.Get(GetTermKey(p_value));
    }
}
