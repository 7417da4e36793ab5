using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Smelts queued blocks from their recipes one operation at a time, with an ad boost that speeds
/// crafting, and raises the events the furnace tab listens to.
/// </summary>
public class FurnaceController : MonoBehaviour
{
    /// <summary>
    /// The operation in progress: the block being crafted and its seconds left.
    /// </summary>
    public class FurnaceOperation
    {
        public BlockIndex CraftedBlock;
        public int RemainingCraftTime;
    }

    private const string TIMER_NAME = "Furnace";
    private const string RECIPE_PATH = "Data/FurnaceRecipes";
    private const int ANIMATION_FRAMES = 4;

    private static FurnaceController _instance = null;
    public static FurnaceController Instance { get { return _instance; } }

    public static event Action FurnaceTimerTick;
    public static event Action FurnaceOpComplete;
    public static event Action FurnaceConversionDone;
    public static event Action FurnaceDupeEvent;
    public static event Action<Sprite> FurnaceAnimationEvent;
    public static event Action FurnaceBoostTimerTick;
    public static event Action SelectedBlockChanged;

    private static BlockIndex s_selectedBlock;
    private int m_animationFrame;

    public static bool FurnaceActive { get; private set; }
    public static int CraftQueueSize { get; private set; }

    public static BlockIndex SelectedBlock
    {
        get { return s_selectedBlock; }
        set
        {
            s_selectedBlock = value;
            SelectedBlockChanged?.Invoke();
        }
    }

    public FurnaceOperation CurrentOperation { get; private set; }
    public int QueueTotalSize { get; private set; }
    public int AdBoostDurationSec { get; set; }

    /// <summary>
    /// While boosted every second of game time counts as two seconds of crafting.
    /// </summary>
    public bool FurnaceAdBoosted
    {
        get { return AdBoostDurationSec > 0; }
    }

    /// <summary>
    /// The recipes ship as data (block name to its recipe and seconds per block) and are written
    /// into the block table.
    /// </summary>
    void Awake()
    {
        _instance = this;
        JObject recipes = JObject.Parse(Resources.Load<TextAsset>(RECIPE_PATH).text);
        foreach (KeyValuePair<string, JToken> recipe in recipes)
        {
            BlockData data = BlockLevelManager.BlockDataDict[(BlockIndex)Enum.Parse(typeof(BlockIndex), recipe.Key)];
            JsonConvert.PopulateObject(recipe.Value.ToString(), data);
            data.HasRecipe = true;
        }
    }

    /// <summary>
    /// A saved operation with time or queued blocks left resumes; otherwise the furnace is idle
    /// with the block selected.
    /// </summary>
    public static void SetupFromLoad(BlockIndex block, int remainingSecondsOnOp, int queueCount, int queueTotal)
    {
        SelectedBlock = block;
        _instance.CurrentOperation = new FurnaceOperation() { CraftedBlock = block, RemainingCraftTime = remainingSecondsOnOp };
        CraftQueueSize = queueCount;
        _instance.QueueTotalSize = queueTotal;
        FurnaceActive = remainingSecondsOnOp > 0 || queueCount > 0;
        _instance.UpdateTimer();
    }

    public static float CurrentOpFloatProgress()
    {
        if (!FurnaceActive)
        {
            return 0f;
        }
        FurnaceOperation op = _instance.CurrentOperation;
        return Mathf.Clamp01(1f - (float)op.RemainingCraftTime / Duration(op.CraftedBlock));
    }

    public static string CurrentOpSecondsString()
    {
        int seconds = FurnaceActive ? Math.Max(0, _instance.CurrentOperation.RemainingCraftTime) : 0;
        if (_instance.FurnaceAdBoosted)
        {
            seconds = (seconds + 1) / 2;
        }
        return TimeSpan.FromSeconds(seconds).ToString(seconds >= 3600 ? @"h\:mm\:ss" : @"m\:ss");
    }

    public bool CanConvert(BlockIndex block, int count)
    {
        return count > 0 && ConvertableQuantity(block) >= count;
    }

    /// <summary>
    /// How many blocks the held ingredients make; 0 for a block without a recipe.
    /// </summary>
    public int ConvertableQuantity(BlockIndex block)
    {
        BlockData data = BlockLevelManager.BlockDataDict[block];
        if (!data.HasRecipe || data.FurnaceRecipe == null || data.FurnaceRecipe.Count == 0)
        {
            return 0;
        }
        int quantity = int.MaxValue;
        foreach (FurnaceRecipeComponent ingredient in data.FurnaceRecipe)
        {
            quantity = Math.Min(quantity, GameData.activeBlockInventory[(int)ingredient.block] / ingredient.count);
        }
        return quantity;
    }

    /// <summary>
    /// Takes the ingredients for count blocks and queues them; refused while the furnace is busy or
    /// the ingredients are short.
    /// </summary>
    public bool ConvertNum(BlockIndex block, int count)
    {
        if (FurnaceActive || !CanConvert(block, count))
        {
            return false;
        }
        foreach (FurnaceRecipeComponent ingredient in BlockLevelManager.BlockDataDict[block].FurnaceRecipe)
        {
            GameData.RemoveBlockFromInventory(ingredient.block, ingredient.count * count);
        }
        CurrentOperation = new FurnaceOperation() { CraftedBlock = block, RemainingCraftTime = Duration(block) };
        CraftQueueSize = count - 1;
        QueueTotalSize = count;
        FurnaceActive = true;
        UpdateTimer();
        return true;
    }

    /// <summary>
    /// Stops crafting and gives back the ingredients of the blocks not yet made.
    /// </summary>
    public void CancelOps()
    {
        if (!FurnaceActive)
        {
            return;
        }
        foreach (FurnaceRecipeComponent ingredient in BlockLevelManager.BlockDataDict[CurrentOperation.CraftedBlock].FurnaceRecipe)
        {
            GameData.AddBlockToInventory(ingredient.block, ingredient.count * (CraftQueueSize + 1));
        }
        FinishConversion();
    }

    public Sprite[] CurrentFurnaceSpiteArray()
    {
        string path = GameData.ACTIVE_SEASON == SpecialEvent.Halloween ? "Textures/Furnace/FurnaceSpooky" : "Textures/Furnace/Furnace";
        Sprite[] frames = new Sprite[ANIMATION_FRAMES];
        for (int i = 0; i < frames.Length; i++)
        {
            frames[i] = Resources.Load<Sprite>(path + i);
        }
        return frames;
    }

    public void ActivateBoost(int seconds)
    {
        AdBoostDurationSec = seconds;
        UpdateTimer();
    }

    /// <summary>
    /// The boost ran down while the game was away.
    /// </summary>
    public void SetupBoostFromResume(DateTime lastTime)
    {
        TimeSpan away = UnbiasedTime.Instance.UtcNow() - lastTime;
        if (away.TotalSeconds > 0)
        {
            AdBoostDurationSec = (int)Math.Max(0, AdBoostDurationSec - away.TotalSeconds);
        }
        UpdateTimer();
    }

    public void SetupBoostFromResume(DateTime lastTime, int boostDurationSec)
    {
        AdBoostDurationSec = boostDurationSec;
        SetupBoostFromResume(lastTime);
    }

    public void HandleIdleReturnTime(int secondsAway)
    {
        if (FurnaceActive)
        {
            Advance(secondsAway);
        }
    }

    private static int Duration(BlockIndex block)
    {
        return Math.Max(1, BlockLevelManager.BlockDataDict[block].FurnaceConvertDuration);
    }

    private void UpdateTimer()
    {
        if (FurnaceActive || FurnaceAdBoosted)
        {
            if (!TimerController.IsRunning(TIMER_NAME))
            {
                TimerController.AddStartTimer(TIMER_NAME, 1f, 1f, true, Tick);
            }
        }
        else
        {
            TimerController.StopAndUnsubscribe(TIMER_NAME, Tick);
        }
    }

    private void Tick()
    {
        if (FurnaceActive)
        {
            Advance(FurnaceAdBoosted ? 2 : 1);
            if (FurnaceActive)
            {
                m_animationFrame = m_animationFrame % (ANIMATION_FRAMES - 1) + 1;
                FurnaceAnimationEvent?.Invoke(CurrentFurnaceSpiteArray()[m_animationFrame]);
                FurnaceTimerTick?.Invoke();
            }
        }
        if (FurnaceAdBoosted)
        {
            AdBoostDurationSec--;
            FurnaceBoostTimerTick?.Invoke();
        }
        UpdateTimer();
    }

    private void Advance(int seconds)
    {
        CurrentOperation.RemainingCraftTime -= seconds;
        while (FurnaceActive && CurrentOperation.RemainingCraftTime <= 0)
        {
            CompleteOp();
        }
    }

    /// <summary>
    /// Adds the crafted block, twice on a dupe roll, then starts the next queued block with any
    /// time left over.
    /// </summary>
    private void CompleteOp()
    {
        BlockIndex block = CurrentOperation.CraftedBlock;
        GameData.AddBlockToInventory(block, 1);
        RecordsController.IncrementRecord(Record.FurnaceCrafts);
        if (SkillController.IsSkillUnlocked(SkillType.FurnaceDuping) && ResourceManager.RollForChance(StatController.CalculatedStats[Stat.FurnaceDupeChance] / 100d))
        {
            GameData.AddBlockToInventory(block, 1);
            RecordsController.IncrementRecord(Record.FurnaceDupes);
            FurnaceDupeEvent?.Invoke();
        }
        bool last = CraftQueueSize == 0;
        if (!last)
        {
            CraftQueueSize--;
            CurrentOperation.RemainingCraftTime += Duration(block);
        }
        FurnaceOpComplete?.Invoke();
        if (last)
        {
            FinishConversion();
        }
    }

    private void FinishConversion()
    {
        FurnaceActive = false;
        CraftQueueSize = 0;
        m_animationFrame = 0;
        UpdateTimer();
        FurnaceAnimationEvent?.Invoke(CurrentFurnaceSpiteArray()[0]);
        FurnaceConversionDone?.Invoke();
    }
}
