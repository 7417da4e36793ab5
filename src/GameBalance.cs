using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// The game's balance data (biome costs and block tables, chest rolls, skill point curves, costs),
/// read from the local and cloud balance JSON; gameBalance holds the one in use. The shipped balance
/// is Resources/GameBalance; a newer one from PlayFab title data is kept in gb.json once it validates.
/// </summary>
public class GameBalance
{
    /// <summary>
    /// Which analytics services receive events.
    /// </summary>
    public class AnalyticsPlatformSettings
    {
        public bool amplitudeEnabled;
        public bool facebookEnabled;
        public bool kochavaEnabled;
    }

    private const string SHIPPED_PATH = "GameBalance";
    private const string TITLE_DATA_KEY = "GameBalance";
    private const string CLOUD_FILE = "gb.json";

    public static GameBalance gameBalance = Shipped();

    public int version;
    public string hash;

    public Dictionary<Biomes, ItemCost> BiomeCost;
    public Dictionary<Biomes, Dictionary<BlockIndex, Block>> BiomeDef;
    public ChestDrops ChestDef;

    public Dictionary<SkillType, int> ArtifactSkillWeight;
    public int DefaultArtifactSkillWeight;

    public int ironChestWeight;
    public int silverChestWeight;
    public int goldChestWeight;
    public int diamondChestWeight;
    public double spookyChestReplaceChance;
    public double harvestChestReplaceChance;

    public int GoldPremiumChestCost;
    public int DiamondPremiumChestCost;
    public int SuperMagicalPremiumChestCost;
    public int PumpkinPremiumChestCost;
    public int HarvestPremiumChestCost;

    public int enderChestCost;
    public int abilitySlotEnderCost;
    public int artifactSlotEnderCost;
    public int eyeEnderPickaxeEnderCost;

    public int[] FreeRunicCycle;
    public int MaxBackgroundProductionSeconds;

    public int EarlyGameCrossover;
    public int LateGameCrossover;
    public double EarlyScalar;
    public double EarlyOffset;
    public double EarlyExp;
    public double MidOffset;
    public double MidExp;
    public double LateOffset;
    public double LateExp;

    public float SkillTranscendScalar;
    public int SkillTranscendCostCap;

    public AnalyticsPlatformSettings AnalyticsPlatforms;

    private static string CloudPath
    {
        get { return Path.Combine(Application.persistentDataPath, CLOUD_FILE); }
    }

    private static GameBalance Shipped()
    {
        return JsonConvert.DeserializeObject<GameBalance>(Resources.Load<TextAsset>(SHIPPED_PATH).text);
    }

    private static GameBalance Parse(string p_json)
    {
        try
        {
            return JsonConvert.DeserializeObject<GameBalance>(p_json);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// Takes the shipped balance, or the cloud balance kept from an earlier run when it is newer
    /// and still validates.
    /// </summary>
    public static void CheckLocalBalance()
    {
        GameBalance balance = Shipped();
        if (File.Exists(CloudPath))
        {
            GameBalance cloud = Parse(File.ReadAllText(CloudPath));
            if (null != cloud && cloud.version > balance.version && cloud.IsGameBalanceValidator())
            {
                balance = cloud;
            }
        }
        gameBalance = balance;
    }

    /// <summary>
    /// Asks PlayFab title data for a balance and takes it when it validates and is newer than the
    /// one in use (any version when forced), keeping it for the next start.
    /// </summary>
    public static void CheckCloudBalance(bool p_force = true)
    {
        GetTitleDataRequest request = new GetTitleDataRequest { Keys = new List<string> { TITLE_DATA_KEY } };
        PlayFabClientAPI.GetTitleData(request, result =>
        {
            string json;
            if (null == result.Data || !result.Data.TryGetValue(TITLE_DATA_KEY, out json))
            {
                return;
            }
            GameBalance cloud = Parse(json);
            if (null != cloud && (p_force || cloud.version > gameBalance.version) && cloud.IsGameBalanceValidator())
            {
                gameBalance = cloud;
                File.WriteAllText(CloudPath, json);
            }
        }, error => Debug.Log("Cloud balance not loaded: " + error.ErrorMessage));
    }

    /// <summary>
    /// True when the balance carries the hash of its own contents and has every table the game reads.
    /// </summary>
    public bool IsGameBalanceValidator()
    {
        bool valid = !string.IsNullOrEmpty(hash) && hash == ContentHash() && null != BiomeCost && null != BiomeDef && null != ChestDef
            && null != ArtifactSkillWeight && null != FreeRunicCycle && null != AnalyticsPlatforms;
        if (!valid)
        {
            Debug.LogWarning("Game balance " + version + " failed validation");
        }
        return valid;
    }

    /// <summary>
    /// Marks this balance as the next version and signs it with the hash of its contents.
    /// </summary>
    public void SetHashAndVersion()
    {
        version++;
        hash = ContentHash();
    }

    // Hashed in the form the balance takes once read back, so what the game works out from it at
    // run time (such as the chest size being rolled) does not count.
    private string ContentHash()
    {
        string kept = hash;
        hash = null;
        string text = JsonConvert.SerializeObject(JsonConvert.DeserializeObject<GameBalance>(JsonConvert.SerializeObject(this)));
        hash = kept;
        return SecurityController.SHAEncrypt(text);
    }
}
