using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

/// <summary>
/// The pickaxes' data and state: active pickaxe, unlocks, levels, costs, stats, sprites and the
/// drop rules that chests use. The table (Resources/Pickaxes.json) lists the pickaxes in render
/// order; unlocks and levels live in GameData.pickaxesUnlocked and pickaxeLevels.
/// </summary>
public static class PickaxeController
{
    /// <summary>
    /// One row of the pickaxe table. source: "biome" (bought with the biome's blocks once the
    /// biome is reached), "store" (bought with runic), "chest" (dropped by chests), "ender" (the
    /// ender store). block pays the purchase and the upgrades; the upgrade from level L costs
    /// up * L * L.
    /// </summary>
    private class PickaxeData
    {
        public Pickaxe pick;
        public Rarity rarity;
        public string source;
        public Biomes biome;
        public BlockIndex block;
        public int cost;
        public int up;
        public double dmg;
        public float crit;
        public int tier;
        public SpecialEvent season;
        public bool vanity;
        public bool soon;
        public float[] glow;
    }

    public const int MAX_LEVEL = 10;
    private const double DAMAGE_PER_LEVEL = 0.5;
    private const string SpritePath = "Textures/Pickaxes/";

    private static Dictionary<Pickaxe, PickaxeData> m_table;
    private static Pickaxe[] m_renderOrder;
    private static readonly Dictionary<string, Sprite> m_spriteCache = new Dictionary<string, Sprite>();
    private static Pickaxe m_active;
    private static Pickaxe m_critOrigin;

    public static event Action PickaxeUpgraded;
    public static event Action PickaxeSwitched;

    /// <summary>
    /// Setting the active pickaxe (PickaxeGO_Controller.setActivePickaxe) applies its stats.
    /// </summary>
    public static Pickaxe ActivePickaxe
    {
        get { return m_active; }
        set
        {
            m_active = value;
            UpdatePickaxeStats();
            if (PickaxeSwitched != null)
            {
                PickaxeSwitched();
            }
        }
    }

    public static Pickaxe CachedBestPick { get; private set; }
    public static List<SonoPickaxeScript.SonoAudioTracks> SonosTracksHeard = new List<SonoPickaxeScript.SonoAudioTracks>();

    public static Pickaxe[] PickaxeRenderOrder
    {
        get
        {
            Data(Pickaxe.Wood);
            return m_renderOrder;
        }
    }

    private static PickaxeData Data(Pickaxe pick)
    {
        if (m_table == null)
        {
            List<PickaxeData> rows = JsonConvert.DeserializeObject<List<PickaxeData>>(Resources.Load<TextAsset>("Pickaxes").text);
            m_table = rows.ToDictionary(row => row.pick);
            m_renderOrder = rows.Select(row => row.pick).ToArray();
        }
        return m_table[pick];
    }

    #region Unlock and upgrade
    public static bool IsUnlocked(Pickaxe pick)
    {
        return GameData.pickaxesUnlocked[(int)pick];
    }

    public static bool IsLocked(Pickaxe pick)
    {
        return !IsUnlocked(pick);
    }

    /// <summary>
    /// Unlocks at level 1 (a level already held is kept); forceUnlock applies it again to a
    /// pickaxe that is already unlocked.
    /// </summary>
    public static void UnlockPickaxe(Pickaxe pick, bool forceUnlock = false)
    {
        if (IsUnlocked(pick) && !forceUnlock)
        {
            return;
        }
        GameData.pickaxesUnlocked[(int)pick] = true;
        GameData.pickaxeLevels[(int)pick] = Math.Max(1, GetLevel(pick));
        UpdatePickaxeStats();
    }

    public static void UpgradePickaxe(Pickaxe pick)
    {
        if (IsMaxLevel(pick))
        {
            return;
        }
        GameData.pickaxeLevels[(int)pick]++;
        UpdatePickaxeStats();
        if (PickaxeUpgraded != null)
        {
            PickaxeUpgraded();
        }
    }

    public static int GetLevel(Pickaxe pick)
    {
        return GameData.pickaxeLevels[(int)pick];
    }

    public static bool IsMaxLevel(Pickaxe pick)
    {
        return GetLevel(pick) >= MAX_LEVEL;
    }

    /// <summary>
    /// A pickaxe may rise one level past the prestige level, and a vanity pickaxe no higher than
    /// the best core pickaxe.
    /// </summary>
    public static bool IsUpgradableNow(Pickaxe pick)
    {
        return IsUnlocked(pick) && !IsMaxLevel(pick) && GetLevel(pick) <= PrestigeController.Level
            && (!isVanity(pick) || GetLevel(pick) < GetLevel(CachedBestPick));
    }

    public static bool IsPurchasable(Pickaxe pick)
    {
        return Data(pick).source == "biome" || Data(pick).source == "store";
    }

    public static BlockIndex GetPurchaseBlock(Pickaxe pick)
    {
        return Data(pick).block;
    }

    /// <summary>
    /// The price of a locked pickaxe, else the price of its next level.
    /// </summary>
    public static int GetBlockCost(Pickaxe pick)
    {
        int level = GetLevel(pick);
        return IsLocked(pick) ? Data(pick).cost : Data(pick).up * level * level;
    }

    public static bool AllBiomePickaxesUnlocked()
    {
        return AllUnlocked(data => data.source == "biome");
    }

    public static bool AllStorePickaxesUnlocked()
    {
        return AllUnlocked(data => data.source == "store");
    }

    public static bool AllNormalChestPickaxesUnlocked()
    {
        return AllUnlocked(data => data.source == "chest" && data.season == SpecialEvent.None);
    }

    private static bool AllUnlocked(Func<PickaxeData, bool> p_filter)
    {
        return PickaxeRenderOrder.All(pick => !p_filter(Data(pick)) || IsUnlocked(pick));
    }
    #endregion

    #region Stats
    /// <summary>
    /// Finds the best core pickaxe and gives the active pickaxe's critical chance to the stats
    /// (which also refreshes the damage).
    /// </summary>
    public static void UpdatePickaxeStats()
    {
        CachedBestPick = PickaxeRenderOrder.Where(pick => IsUnlocked(pick) && !isVanity(pick)).DefaultIfEmpty(Pickaxe.Wood)
            .OrderByDescending(GetDamage).First();
        StatController.RemoveStatModifier(Stat.CriticalChance, m_critOrigin);
        m_critOrigin = ActivePickaxe;
        StatController.UpdatePlayerStat(Stat.CriticalChance, m_critOrigin, StatSource(ActivePickaxe).crit);
    }

    /// <summary>
    /// The active pickaxe's hit: its damage raised by the ActiveDamage percent.
    /// </summary>
    public static double GetMaxDamage()
    {
        return GetDamage(ActivePickaxe) * (1.0 + StatController.CalculatedStats[Stat.ActiveDamage] / 100.0);
    }

    /// <summary>
    /// 1 for the weakest pickaxe by base damage.
    /// </summary>
    public static int GetStrRank(Pickaxe pick)
    {
        return PickaxeRenderOrder.Count(other => Data(other).dmg < StatSource(pick).dmg) + 1;
    }

    public static void GetStrAndCritStrings(Pickaxe pick, out string strength, out string critChance)
    {
        strength = GUIUtil.SuffixifyDoubleWithComma(GetDamage(pick));
        critChance = StatSource(pick).crit + "%";
    }

    /// <summary>
    /// Base damage grows by half of itself each level; a vanity pickaxe has the best core
    /// pickaxe's stats.
    /// </summary>
    private static double GetDamage(Pickaxe pick)
    {
        return StatSource(pick).dmg * (1.0 + DAMAGE_PER_LEVEL * (Math.Max(1, GetLevel(pick)) - 1));
    }

    private static PickaxeData StatSource(Pickaxe pick)
    {
        return Data(isVanity(pick) ? CachedBestPick : pick);
    }
    #endregion

    #region Info
    public static string GetName(Pickaxe pick)
    {
        return Localizer.GetLocalString(pick);
    }

    public static Rarity GetRarity(Pickaxe pick)
    {
        return Data(pick).rarity;
    }

    public static int GetRenderOder(Pickaxe pick)
    {
        return Array.IndexOf(PickaxeRenderOrder, pick);
    }

    /// <summary>
    /// A seasonal pickaxe is vanity outside its season.
    /// </summary>
    public static bool isVanity(Pickaxe pick)
    {
        return Data(pick).vanity || (isSeasonal(pick) && GameData.ACTIVE_SEASON != GetSeason(pick));
    }

    public static bool isSeasonal(Pickaxe pick)
    {
        return Data(pick).season != SpecialEvent.None;
    }

    public static SpecialEvent GetSeason(Pickaxe pick)
    {
        return Data(pick).season;
    }

    public static Biomes GetBiomeAffinity(Pickaxe pick)
    {
        return Data(pick).biome;
    }

    public static bool GetIsComingSoon(Pickaxe pick)
    {
        return Data(pick).soon;
    }
    #endregion

    #region Drops
    /// <summary>
    /// The chest pickaxes still locked.
    /// </summary>
    public static List<Pickaxe> GetDropables()
    {
        return PickaxeRenderOrder.Where(pick => Data(pick).source == "chest" && IsLocked(pick)).ToList();
    }

    public static int GetDropTier(Pickaxe pick)
    {
        return Data(pick).tier;
    }

    public static bool HasUnlockedADropablePickaxe()
    {
        return PickaxeRenderOrder.Any(pick => Data(pick).source == "chest" && IsUnlocked(pick));
    }
    #endregion

    #region Art
    public static void PreCachePickaxeSprites()
    {
        foreach (Pickaxe pick in PickaxeRenderOrder)
        {
            GetPickaxeSprite(pick);
            GetPickaxeSprite(pick, true, true);
        }
    }

    public static Sprite GetPickaxeSprite(Pickaxe pick, bool grayscale = false, bool large = false)
    {
        string path = PickaxeArtPath(pick, grayscale, large);
        Sprite sprite;
        if (!m_spriteCache.TryGetValue(path, out sprite))
        {
            sprite = Resources.Load<Sprite>(path);
            m_spriteCache[path] = sprite;
        }
        return sprite;
    }

    public static Texture2D GetPickaxeTexture(Pickaxe pick, bool grayscale, bool large)
    {
        return Resources.Load<Texture2D>(PickaxeArtPath(pick, grayscale, large));
    }

    private static string PickaxeArtPath(Pickaxe pick, bool grayscale, bool large)
    {
        return SpritePath + (large ? "Large/" : string.Empty) + pick + (grayscale ? "_gray" : string.Empty);
    }

    public static Sprite GetPowIconSprite(Pickaxe pick)
    {
        return Resources.Load<Sprite>(SpritePath + "Powers/" + pick);
    }

    public static bool HasGlow(Pickaxe pick)
    {
        return Data(pick).glow != null;
    }

    public static Texture2D GetGlowTexture(Pickaxe pick)
    {
        return Resources.Load<Texture2D>(SpritePath + "Glow");
    }

    public static Color GetGlowColor(Pickaxe pick)
    {
        float[] glow = Data(pick).glow;
        return new Color(glow[0], glow[1], glow[2], 1f);
    }
    #endregion
}
