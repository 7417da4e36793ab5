using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Rolls and summons mobs, awards the blocks a beaten mob drops and keeps the mob records.
/// </summary>
public class MobControllerNew : MonoBehaviour
{
    private const string MOB_TABLE = "Mobs/MobTable";
    private const string MOB_PREFAB = "Mobs/Mob";
    // Each roll brings a mob with ROLL_CHANCE, plus MOB_SPAWN_PER_LEVEL for each MobSpawn skill level.
    private const float ROLL_INTERVAL = 30f;
    private const double ROLL_CHANCE = 0.2d;
    private const double MOB_SPAWN_PER_LEVEL = 0.02d;
    // Outside a season, a creep carries a chest with this chance, plus per ChestMobSpawn skill level.
    private const double CHEST_CREEP_CHANCE = 0.1d;
    private const double CHEST_CREEP_PER_LEVEL = 0.05d;
    // Each MobDropAdder skill level adds this share to a mob's blocks.
    private const double DROP_ADDER_PER_LEVEL = 0.1d;
    // The mobs of one summon appear this many seconds apart.
    private const float SUMMON_SPACING = 1f;

    private static MobControllerNew _instance = null;
    public static MobControllerNew Instance { get { return _instance; } }

    private static Dictionary<string, MobData> s_mobs;
    private static readonly Dictionary<MobType, MobData> s_lastSummoned = new Dictionary<MobType, MobData>();
    private static readonly HashSet<GameObject> s_mobsOnScreen = new HashSet<GameObject>();
    private static int s_mobsWaiting;

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        TimerController.AddStartTimer("MobRoll", ROLL_INTERVAL, ROLL_INTERVAL, true, IntervalMobRoll);
    }

    /// <summary>
    /// Every mob and creep variant of the mob table by name, with blank art and sounds.
    /// </summary>
    private static Dictionary<string, MobData> Mobs
    {
        get
        {
            if (s_mobs == null)
            {
                s_mobs = new Dictionary<string, MobData>();
                foreach (JObject row in JArray.Parse(Resources.Load<TextAsset>(MOB_TABLE).text))
                {
                    MobData data = ScriptableObject.CreateInstance<MobData>();
                    JsonConvert.PopulateObject(row.ToString(), data);
                    string art = "Mobs/" + data.name;
                    data.MobDefaultTexture = new[] { Resources.Load<Sprite>("Textures/" + art) };
                    data.MobHitTexture = new[] { Resources.Load<Sprite>("Textures/" + art + "Hit") };
                    data.IntroEffect = new[] { Resources.Load<AudioClip>("Audio/" + art + "/Intro") };
                    data.HitEffects = new[] { Resources.Load<AudioClip>("Audio/" + art + "/Hit") };
                    data.DeathEffect = Resources.Load<AudioClip>("Audio/" + art + "/Death");
                    data.FailEffect = Resources.Load<AudioClip>("Audio/" + art + "/Fail");
                    data.DefaultColor = Color.white;
                    data.HitColor = Color.red;
                    data.EndEffect = Resources.Load<GameObject>(art + "End");
                    s_mobs.Add(data.name, data);
                }
            }
            return s_mobs;
        }
    }

    /// <summary>
    /// Unless forced, nothing comes while a mob is active.
    /// </summary>
    public static void SummonMob(MobType mobType, int quantity = 1, bool forced = false, float delay = 0f)
    {
        if (!forced && IsMobActive())
        {
            return;
        }
        MobData data = mobType == MobType.Creep ? Mobs[CreepVariant()] : Mobs[mobType.ToString()];
        s_lastSummoned[mobType] = data;
        s_mobsWaiting += quantity;
        _instance.StartCoroutine(_instance.SpawnMobs(data, quantity, delay));
    }

    /// <summary>
    /// The season's creep, else the astro creep in space, else a creep that may carry a chest.
    /// </summary>
    private static string CreepVariant()
    {
        switch (GameData.ACTIVE_SEASON)
        {
            case SpecialEvent.Easter:
                return "CreepBunny";
            case SpecialEvent.Winter:
            case SpecialEvent.NewYear:
                return "CreepGinger";
            case SpecialEvent.Halloween:
                return "CreepWitch";
        }
        Biomes biome = BiomeController.CurrentBiome.biomeLocation;
        if (biome == Biomes.Moon || biome == Biomes.Mars || biome == Biomes.Aliens)
        {
            return "CreepAstro";
        }
        double chestChance = CHEST_CREEP_CHANCE + CHEST_CREEP_PER_LEVEL * SkillController.GetSkillLevel(SkillType.ChestMobSpawn);
        return ResourceManager.RollForChance(chestChance) ? "CreepChest" : "Creep";
    }

    private IEnumerator SpawnMobs(MobData data, int quantity, float delay)
    {
        yield return new WaitForSeconds(delay);
        for (int i = 0; i < quantity; i++)
        {
            if (i > 0)
            {
                yield return new WaitForSeconds(SUMMON_SPACING);
            }
            GameObject mob = Instantiate(Resources.Load<GameObject>(MOB_PREFAB));
            mob.GetComponent<MobGameObject>().MobDataToUse = data;
            s_mobsOnScreen.Add(mob);
            s_mobsWaiting--;
        }
    }

    internal static void MobRemoved(GameObject mob)
    {
        s_mobsOnScreen.Remove(mob);
    }

    /// <summary>
    /// A weighted pick among the biome's mobs (creep variants come through their creep).
    /// </summary>
    public static void SummonRandomMobFromBiome(Biomes biome)
    {
        List<MobData> pool = GetAllMobData().Values.Where(m => m.CurrentMobWeight > 0 && (m.SpawnBiomes.Length == 0 || m.SpawnBiomes.Contains(biome))).ToList();
        int roll = ResourceManager.rand.Next(0, pool.Sum(m => m.CurrentMobWeight));
        foreach (MobData mob in pool)
        {
            if (roll < mob.CurrentMobWeight)
            {
                SummonMob(mob.MobType, 1, true);
                return;
            }
            roll -= mob.CurrentMobWeight;
        }
    }

    /// <summary>
    /// The timed roll: only while no mob is active and no screen is open over the game.
    /// </summary>
    public static void IntervalMobRoll()
    {
        if (IsMobActive() || UIScreenManager.Instance.HasActiveNonRootScreen())
        {
            return;
        }
        if (ResourceManager.RollForChance(ROLL_CHANCE + MOB_SPAWN_PER_LEVEL * SkillController.GetSkillLevel(SkillType.MobSpawn)))
        {
            SummonRandomMobFromBiome(BiomeController.CurrentBiome.biomeLocation);
        }
    }

    public static bool IsMobActive()
    {
        return s_mobsWaiting > 0 || s_mobsOnScreen.Count > 0;
    }

    /// <summary>
    /// One MobData for each mob type (a creep's is the plain creep).
    /// </summary>
    public static Dictionary<MobType, MobData> GetAllMobData()
    {
        return Mobs.Values.Where(m => m.name == m.MobType.ToString()).ToDictionary(m => m.MobType);
    }

    public void SummonMobFromStore()
    {
        SummonRandomMobFromBiome(BiomeController.CurrentBiome.biomeLocation);
    }

    public static int AwardBlocksFromMob(BlockIndex block, int quantity)
    {
        int awarded = quantity + (int)(quantity * DROP_ADDER_PER_LEVEL * SkillController.GetSkillLevel(SkillType.MobDropAdder));
        GameData.AddBlockToInventory(block, awarded);
        return awarded;
    }

    public static void BlockDropAnimation(BlockIndex block, int quantity, Vector2 location)
    {
        Rect origin = new Rect(location.x, location.y, 0f, 0f);
        ResourceManager.inventoryPop.TweenIntoPopCanvas(BlockLevelManager.BlockDataDict[block].Icon, origin, 0.8f, 0f, LeanTweenType.easeInSine, true, quantity);
    }

    /// <summary>
    /// A win of the last summoned mob of that type raises its records; a boss win shows its trophy.
    /// </summary>
    public static void UpdateMobTrackers(MobType mobType)
    {
        MobData data = s_lastSummoned[mobType];
        foreach (Record record in data.WinRecords)
        {
            RecordsController.IncrementRecord(record);
        }
        if (data.IsBoss)
        {
            UIBossWinModal.CreateModal(AccoladeController.GetTrophyData());
        }
    }
}
