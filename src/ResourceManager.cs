using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared resources and scene references for the whole game: audio clips, colours, GUI textures,
/// the main light and weather effects, the random source, and the HUD and popup parts.
/// </summary>
public class ResourceManager : MonoBehaviour
{
    public enum AudioLabel
    {
        BiomeUnlock,
        CheeseFinding,
        ChestInstantUnlock,
        ChestItem,
        ChestItemPickaxe,
        ChestItemSpecial,
        ChestRareItem,
        ChestStartUnlock,
        CritActivate,
        DetailPopup,
        FurnaceBoost,
        FurnaceComplete,
        FurnaceCompleteAtomic,
        FurnaceStart,
        FurnaceStartHalloween,
        GenericError,
        GUISlam,
        IAPBuy,
        InsufficientFunds,
        PPSGearBuy,
        PreUpgradePick,
        RefreshCooldowns,
        RunicSFX,
        SkillPointUnlock,
        TabClick,
        TabSmallClick,
        UpgradeAbility,
        UpgradePick
    }

    public static Dictionary<AudioLabel, AudioClip> audioClips;

    public static System.Random rand = new System.Random();

    public static Color qualityCommon;
    public static Color qualityRare;
    public static Color qualityEpic;
    public static Color qualityLegendary;
    public static Color darkred;
    public static Color skillGreen;
    public static Color skillOrange;
    public static Color progressBarMidway;
    public static Color progressBarFull;

    public static string chanceLow;
    public static string chanceMid;
    public static string chanceMid2;
    public static string chanceHigh;
    public static string chanceHighest;

    public static Texture2D black95Pixel;
    public static Texture2D smallButtonTexture;
    public static GUIStyle whiteBorder80;

    public static Light MainLight;
    public static ParticleSystem particleSnowFall;
    public static Renderer[] rainEffects;
    public static GameObject OceanBiomeEffect;

    public static CameraAnimation camAnimation;
    public static GUI_pointsHUD GUI_pointsHUD;
    public static InventoryPop inventoryPop;
    public static ImagePulse imagePulse;
    public static mainGUI mainGUI;
    public static PopupViewController PopupViewController;

    public static bool RollForChance(double p_chance)
    {
        throw new NotImplementedException();
    }

    public static Color GetColorForRarity(Rarity p_rarity)
    {
        throw new NotImplementedException();
    }
}
