/*
 * Holds fixed game data in static dictionaries that the static constructor fills: purchase prices,
 * display prices, store product IDs, currency amounts, companion strengths and treasure strengths.
 * It also holds the enums these tables are keyed by. Lookups go through static methods. The IAP
 * lookups return 0, an empty string or null when nothing matches, while the strength getters
 * throw. Display price strings can be replaced through UpdateCurrencyData, which raises
 * OnCurrencyDataUpdate so listeners can refresh.
 */
using System;
using System.Collections.Generic;

public static class Struts
{
    /// <summary>
    /// Prices in cents, for example 299 for RunicSmall; PurchaseIntToFloat turns them into dollar
    /// amounts.
    /// </summary>
    private static Dictionary<IAP, int> IAPcosts;
    private static Dictionary<IAP, int> RunicPackageAmounts;
    /// <summary>
    /// Shown price text, which UpdateCurrencyData may overwrite at run time.
    /// </summary>
    private static Dictionary<IAP, string> IAPcostStrings;
    /// <summary>
    /// Store product ID for each package; IAPforProductID searches these values in reverse.
    /// </summary>
    private static Dictionary<IAP, string> IAPIDs;
    private static Dictionary<PPSCompanion, int> ppsCompanionStrengths;
    private static Dictionary<ChestTreasure, double> treasureStrengths;
    /// <summary>
    /// Public and mutable; it lists five treasures, each of which also has an entry in
    /// treasureStrengths.
    /// </summary>
    public static List<ChestTreasure> ChestTreasureRares;

    public static event Action OnCurrencyDataUpdate;

    static Struts()
    {
        // Each IAP member appears in all four IAP tables, and every PPSCompanion and ChestTreasure
        // member has a strength.
        ChestTreasureRares = new List<ChestTreasure>()
        {
            ChestTreasure.GoldenApple,
            ChestTreasure.Cake,
            ChestTreasure.Compass,
            ChestTreasure.Cookie,
            ChestTreasure.TNT
        };

        IAPcosts = new Dictionary<IAP, int>()
        {
            { IAP.RunicSmall, 299 },
            { IAP.RunicMed, 899 },
            { IAP.RunicLarge, 1999 },
            { IAP.RunicXLarge, 4999 },
            { IAP.RunicXXLarge, 9999 }
        };

        IAPcostStrings = new Dictionary<IAP, string>()
        {
            { IAP.RunicSmall, "$ 2.99" },
            { IAP.RunicMed, "$ 8.99" },
            { IAP.RunicLarge, "$ 19.99" },
            { IAP.RunicXLarge, "$ 49.99" },
            { IAP.RunicXXLarge, "$ 99.99" }
        };

        RunicPackageAmounts = new Dictionary<IAP, int>()
        {
            { IAP.RunicSmall, 300 },
            { IAP.RunicMed, 1000 },
            { IAP.RunicLarge, 2400 },
            { IAP.RunicXLarge, 6500 },
            { IAP.RunicXXLarge, 14000 }
        };

        IAPIDs = new Dictionary<IAP, string>()
        {
            { IAP.RunicSmall, "com.fentetix.pickcrafterapp.runic_small" },
            { IAP.RunicMed, "com.fentetix.pickcrafterapp.runic_med" },
            { IAP.RunicLarge, "com.fentetix.pickcrafterapp.runic_large" },
            { IAP.RunicXLarge, "com.fentetix.pickcrafterapp.runic_xlarge" },
            { IAP.RunicXXLarge, "com.fentetix.pickcrafterapp.runic_xxlarge" }
        };

        ppsCompanionStrengths = new Dictionary<PPSCompanion, int>()
        {
            { PPSCompanion.Chicken, 2 },
            { PPSCompanion.Cow, 4 },
            { PPSCompanion.Pig, 4 },
            { PPSCompanion.Sheep, 4 },
            { PPSCompanion.Wolf, 5 },
            { PPSCompanion.Doge, 6 },
            { PPSCompanion.Horse, 6 },
            { PPSCompanion.Squid, 8 },
            { PPSCompanion.Villager, 8 },
            { PPSCompanion.Panda, 10 },
            { PPSCompanion.Bone, 12 }
        };

        treasureStrengths = new Dictionary<ChestTreasure, double>()
        {
            { ChestTreasure.Book, 0.05 },
            { ChestTreasure.RawBeef, 0.01 },
            { ChestTreasure.CookedBeef, 0.05 },
            { ChestTreasure.Apple, 0.02 },
            { ChestTreasure.GoldenApple, 0.08 },
            { ChestTreasure.Cake, 0.1 },
            { ChestTreasure.Compass, 0.14 },
            { ChestTreasure.Cookie, 0.2 },
            { ChestTreasure.TNT, 0.5 },
            { ChestTreasure.Apron, 0.03 }, { ChestTreasure.PulaxAmulet, 0.06 }, { ChestTreasure.GearRings, 0.04 }, { ChestTreasure.Grappling, 0.05 },
            { ChestTreasure.SatchelBelt, 0.03 }, { ChestTreasure.RangerGloves, 0.04 }, { ChestTreasure.SilverChalice, 0.07 }, { ChestTreasure.GoldenSkull, 0.12 }
        };
    }

    public static List<int> GetEnumValues(Type enumType)
    {
        // Values come back sorted by their numeric value, so IAP gives 0 to 4. Unboxing to int
        // assumes an int-based enum; any other underlying type throws InvalidCastException.
        Array values = Enum.GetValues(enumType);
        int[] result = new int[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            result[i] = (int)values.GetValue(i);
        }
        return new List<int>(result);
    }

    public static int getPPSCompanionStrength(PPSCompanion item)
    {
        // The indexer throws KeyNotFoundException for a value with no table entry, such as an int
        // cast to the enum outside its range.
        return ppsCompanionStrengths[item];
    }

    public static double getTreasureStrength(ChestTreasure item)
    {
        return treasureStrengths[item];
    }

    public static string ProductIDforIAP(IAP iap)
    {
        try
        {
            return IAPIDs[iap];
        }
        catch (KeyNotFoundException)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// A linear search over the five IDs that returns null when nothing matches, so callers must
    /// check HasValue.
    /// </summary>
    public static IAP? IAPforProductID(string productID)
    {
        foreach (IAP iap in IAPIDs.Keys)
        {
            if (IAPIDs[iap] == productID)
            {
                return iap;
            }
        }
        return null;
    }

    public static int CostIntForIAP(IAP iap)
    {
        try
        {
            return IAPcosts[iap];
        }
        catch (Exception)
        {
            return 0;
        }
    }

    /// <summary>
    /// Splits cents into whole dollars and remainder: 1999 gives 19 and 99, then 19.99. The
    /// remainder keeps the sign of the input, so -150 gives -1.5. The float result is approximate.
    /// </summary>
    public static float PurchaseIntToFloat(int cost)
    {
        int dollars = cost / 100;
        int cents = cost % 100;
        float result = dollars;
        result += cents / 100f;
        return result;
    }

    public static string CostStringForIAP(IAP iap)
    {
        try
        {
            return IAPcostStrings[iap];
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    public static int RunicRewardForIAP(IAP iap)
    {
        try
        {
            return RunicPackageAmounts[iap];
        }
        catch (Exception)
        {
            return 0;
        }
    }

    public static void UpdateCurrencyData(IAP iapType, string newString)
    {
        // Unknown keys are ignored and raise no event. A known key raises the event even when the
        // new text equals the old.
        if (IAPcostStrings.ContainsKey(iapType))
        {
            IAPcostStrings[iapType] = newString;
            if (OnCurrencyDataUpdate != null)
            {
                OnCurrencyDataUpdate.Invoke();
            }
        }
    }

    public enum ChestTreasure
    {
        Book,
        RawBeef,
        CookedBeef,
        Apple,
        GoldenApple,
        Cake,
        Compass,
        Cookie,
        TNT,
        Apron, PulaxAmulet, GearRings, Grappling, SatchelBelt, RangerGloves, SilverChalice, GoldenSkull
    }

    public enum Chest_state
    {
        None,
        smallChestBuyClicked,
        bigChestBuy,
        EnableChest,
        StartAnimation,
        OpenChest,
        ChestClose,
        DisableChest,
        smallChestGifted,
        OpenAnother
    }

    public enum EasterEggUILocations
    {
        UpdatePopup,
        FAQ,
        AmpCode,
        WoodPickInfo,
        GlassPickInfo,
        Flyby,
        RunicInfo,
        Prestige,
        RunicStore,
        AbilityInfo,
        BiomeMenu,
        AxeInfo,
        BootsInfo,
        TrophyInfo
    }

    public enum IAP
    {
        RunicSmall,
        RunicMed,
        RunicLarge,
        RunicXLarge,
        RunicXXLarge
    }

    public enum ItemType
    {
        Equipment,
        EpicGear,
        BiomeSpecific,
        Treasure,
        SeasonalItem,
        SeasonalTreasure,
        Companion,
        Legacy,
        RareKey,
        StorePowerup,
        Pickaxe,
        Chest,
        BiomeUnlock,
        AbilityUpgrade,
        Boss,
        None
    }

    public enum PPSCompanion
    {
        Chicken,
        Cow,
        Pig,
        Sheep,
        Wolf,
        Doge,
        Horse,
        Squid,
        Villager,
        Panda,
        Bone
    }

    public enum RatePopUp
    {
        HasRated,
        NotNow,
        RateDisabled,
        Pending,
        PendingFiveStar,
        FiveStarNo,
        FiveStarYes,
        FeedbackNo,
        FeedbackYes,
        Never
    }

    public enum StorePowerups
    {
        CooldownRefresh,
        InstantMob,
        LeafFall
    }
}
