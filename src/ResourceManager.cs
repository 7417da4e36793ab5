/*
 * Holds game-wide statics for other code to read. Awake loads one sound per AudioLabel and two GUI
 * textures, while ResourceScene.Build fills in the scene references from outside. Colours, chance
 * strings and the random source are set when the class loads. Any other static field read before
 * Awake or Build has run is still null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared resources and scene references for the whole game: audio clips, colours, GUI textures,
/// the main light and weather effects, the random source, and the HUD and popup parts.
/// </summary>
public class ResourceManager : MonoBehaviour
{
    /// <summary>
    /// Each member name is also a file name, since Awake loads "Audio/SFX/" plus the name, so
    /// renaming a member changes which clip is loaded.
    /// </summary>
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

    /// <summary>
    /// One shared source for all random rolls, seeded by the runtime.
    /// </summary>
    public static System.Random rand = new System.Random();

    public static Color qualityCommon = new Color(0.85f, 0.85f, 0.85f);
    public static Color qualityRare = new Color(0.25f, 0.55f, 1f);
    public static Color qualityEpic = new Color(0.64f, 0.3f, 0.93f);
    public static Color qualityLegendary = new Color(1f, 0.6f, 0.1f);
    public static Color darkred = new Color(0.6f, 0f, 0f);
    public static Color skillGreen = new Color(0.33f, 0.8f, 0.3f);
    public static Color skillOrange = new Color(1f, 0.55f, 0.1f);
    public static Color progressBarMidway = new Color(1f, 0.8f, 0.2f);
    public static Color progressBarFull = new Color(0.33f, 0.8f, 0.3f);

    // Rich-text colours of the chest odds, from the lowest chance to the highest.
    public static string chanceLow = "#FF5A4D";
    public static string chanceMid = "#FF9F3D";
    public static string chanceMid2 = "#FFE04D";
    public static string chanceHigh = "#A5E04D";
    public static string chanceHighest = "#4DE07A";

    public static Texture2D black95Pixel;
    public static Texture2D smallButtonTexture;
    public static GUIStyle whiteBorder80;

    // Scene parts, bound by the scene (ResourceScene).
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

    void Awake()
    {
        audioClips = new Dictionary<AudioLabel, AudioClip>();
        foreach (AudioLabel label in Enum.GetValues(typeof(AudioLabel)))
        {
            // Resources.Load returns null for a missing asset, so a label without a matching clip
            // is stored with a null value instead of being left out.
            audioClips[label] = Resources.Load<AudioClip>("Audio/SFX/" + label);
        }
        black95Pixel = Resources.Load<Texture2D>("Textures/GUI/black95Pixel");
        smallButtonTexture = Resources.Load<Texture2D>("Textures/GUI/smallButton");
        whiteBorder80 = new GUIStyle();
    }

    /// <summary>
    /// True with probability p_chance (0 to 1).
    /// </summary>
    public static bool RollForChance(double p_chance)
    {
        // NextDouble gives a value in [0, 1), so a chance of 0 is never true and 1 is always true.
        // For example, 0.25 is true when the roll falls below 0.25, about one call in four.
        return rand.NextDouble() < p_chance;
    }

    public static Color GetColorForRarity(Rarity p_rarity)
    {
        switch (p_rarity)
        {
            case Rarity.Rare:
                return qualityRare;
            case Rarity.Epic:
                return qualityEpic;
            case Rarity.Legendary:
                return qualityLegendary;
            // Common and any value outside the enum's named members get the common colour.
            default:
                return qualityCommon;
        }
    }
}
