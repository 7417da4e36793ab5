using System;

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

    public static string GetTermKey(Enum p_value)
    {
        throw new NotImplementedException();
    }

    public static string GetLocalString(Enum p_value)
    {
        throw new NotImplementedException();
    }
}
