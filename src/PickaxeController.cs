using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The pickaxes' data and state: active pickaxe, unlocks, levels, costs, stats, sprites and the
/// drop rules that chests use.
/// </summary>
public static class PickaxeController
{
    public static event Action PickaxeUpgraded;
    public static event Action PickaxeSwitched;

    public static Pickaxe ActivePickaxe { get; set; }
    public static Pickaxe CachedBestPick { get; private set; }
    public static List<SonoPickaxeScript.SonoAudioTracks> SonosTracksHeard = new List<SonoPickaxeScript.SonoAudioTracks>();

    public static Pickaxe[] PickaxeRenderOrder
    {
        get { throw new NotImplementedException(); }
    }

    #region Unlock and upgrade
    public static bool IsUnlocked(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static bool IsLocked(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static void UnlockPickaxe(Pickaxe pick, bool forceUnlock = false)
    {
        throw new NotImplementedException();
    }

    public static void UpgradePickaxe(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static int GetLevel(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static bool IsMaxLevel(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static bool IsUpgradableNow(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static bool IsPurchasable(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static BlockIndex GetPurchaseBlock(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static int GetBlockCost(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static bool AllBiomePickaxesUnlocked()
    {
        throw new NotImplementedException();
    }

    public static bool AllStorePickaxesUnlocked()
    {
        throw new NotImplementedException();
    }

    public static bool AllNormalChestPickaxesUnlocked()
    {
        throw new NotImplementedException();
    }
    #endregion

    #region Stats
    public static void UpdatePickaxeStats()
    {
        throw new NotImplementedException();
    }

    public static double GetMaxDamage()
    {
        throw new NotImplementedException();
    }

    public static int GetStrRank(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static void GetStrAndCritStrings(Pickaxe pick, out string strength, out string critChance)
    {
        throw new NotImplementedException();
    }
    #endregion

    #region Info
    public static string GetName(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static Rarity GetRarity(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static int GetRenderOder(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static bool isVanity(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static bool isSeasonal(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static SpecialEvent GetSeason(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static Biomes GetBiomeAffinity(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static bool GetIsComingSoon(Pickaxe pick)
    {
        throw new NotImplementedException();
    }
    #endregion

    #region Drops
    public static List<Pickaxe> GetDropables()
    {
        throw new NotImplementedException();
    }

    public static int GetDropTier(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static bool HasUnlockedADropablePickaxe()
    {
        throw new NotImplementedException();
    }
    #endregion

    #region Art
    public static void PreCachePickaxeSprites()
    {
        throw new NotImplementedException();
    }

    public static Sprite GetPickaxeSprite(Pickaxe pick, bool grayscale = false, bool large = false)
    {
        throw new NotImplementedException();
    }

    public static Texture2D GetPickaxeTexture(Pickaxe pick, bool grayscale, bool large)
    {
        throw new NotImplementedException();
    }

    public static Sprite GetPowIconSprite(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static bool HasGlow(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static Texture2D GetGlowTexture(Pickaxe pick)
    {
        throw new NotImplementedException();
    }

    public static Color GetGlowColor(Pickaxe pick)
    {
        throw new NotImplementedException();
    }
    #endregion
}
