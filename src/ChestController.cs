/*
 * Keeps the player's four chest slots and one free-chest slot, decides which chest a discovery
 * yields, and starts chest-opening animations. Initialisation creates the slot objects, seeds a
 * shuffle of weighted chest sizes and subscribes to season changes. LoadFromSave, ResetData and
 * UpdateTimersFromResume later overwrite slot state, and the GetSerialized methods produce the
 * arrays that LoadFromSave reads back. DiscoverNextChest walks the shuffled order by a persisted
 * index, and slot objects report readiness back through OnChestDataReady, which re-raises it to
 * listeners.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;
using Random=System.Random;

public class ChestController : M8.SingletonBehaviour<ChestController>
{
    /// <summary>
    /// Weighted pool: each discoverable size is repeated by its balance weight, and the pool is
    /// rebuilt on every shuffle.
    /// </summary>
    private List<ChestSize> m_baseChestRolls;
    /// <summary>
    /// The order DiscoverNextChest reads, cycling through it by chestDiscoverIndex; it is derived
    /// only from the seed and the weights, so it is not saved itself.
    /// </summary>
    private List<ChestSize> m_shuffledChestRolls;

    /// <summary>
    /// Discovered chests, one ChestData per slot; an Empty slot is what TryAddChest fills.
    /// </summary>
    public ChestData[] chests = new ChestData[MAX_CHEST_SLOTS];
    public const int MAX_CHEST_SLOTS = 4;
    /// <summary>
    /// Free chest slots, sized by MAX_TIMER_SLOTS and kept apart from chests; their size follows
    /// the active season.
    /// </summary>
    public ChestData[] freeChests = new ChestData[MAX_TIMER_SLOTS];
    public const int MAX_TIMER_SLOTS = 1;
    public const int FREE_CHEST_SLOTS = 1; 

    public ChestDisplayData[] chestDisplayData;
    /// <summary>
    /// Filled from chestDisplayData at initialisation; Dictionary.Add throws if two entries share a
    /// size, so each size may appear only once there.
    /// </summary>
    public Dictionary<ChestSize,ChestDisplayData> m_displayDataDict = new Dictionary<ChestSize, ChestDisplayData>();
    public ChestDisplayData defaultDisplayData;
    
    public int numSlotsUnlocked { get; private set; }
    public int chestShuffleSeed { get; private set; }
    /// <summary>
    /// Position in the shuffled order of the next discovery; it is saved and restored together with
    /// chestShuffleSeed, and the two together reproduce the sequence.
    /// </summary>
    public int chestDiscoverIndex { get; private set; }

    public static bool IsFreeChest(ChestSize size)
    {
        return (size == ChestSize.free || size == ChestSize.pumpkin_free || size == ChestSize.harvest_free);
    }

    public static bool IsIAPChest(ChestSize size)
    {
        return (size == ChestSize.gold_premium || size == ChestSize.diamond_premium || size == ChestSize.supermagical_premium || size == ChestSize.pumpkin_premium || size == ChestSize.harvest_premium);
    }

    /// <summary>
    /// IsDiscoveryChest includes pumpkin and harvest_small, the sizes DiscoverNextChest can swap in
    /// for iron.
    /// </summary>
    public static bool IsDiscoveryChest(ChestSize size)
    {
        return (size == ChestSize.iron || size == ChestSize.silver || size == ChestSize.gold || size == ChestSize.diamond || size == ChestSize.supermagical || size == ChestSize.pumpkin || size == ChestSize.harvest_small);
    }

    public static bool IsSpecialChest(ChestSize size)
    {
        return (size == ChestSize.ender || size == ChestSize.tutorial || size == ChestSize.ampcode);
    }
    
    /// <summary>
    /// Halloween and Harvest have their own free chest; every other season, including None, falls
    /// back to the ordinary free size.
    /// </summary>
    public static ChestSize FreeChestSizeForSeason(SpecialEvent season)
    {
        switch(season)
        {
            case SpecialEvent.Halloween: return ChestSize.pumpkin_free;
            case SpecialEvent.Harvest: return ChestSize.harvest_free;
            default: return ChestSize.free;
        }
    }

    public event System.Action OnChestAdded;
    public event System.Action OnStateLoaded;

    /// <summary>
    /// Raised whenever any slot, main or free, reports ready via OnChestDataReady.
    /// </summary>
    public event System.Action OnChestReadyEvent;
    public event System.Action OnChestOpenEvent;

    public GameObject chestOpenScenePrefab;
    /// <summary>
    /// Current opening animation; while it exists StartChestOpen refuses a new non-repeat open. A
    /// destroyed Unity object compares equal to null, so destroying the instance releases this
    /// guard.
    /// </summary>
    private GameObject ChestOpenInstance;

    protected override void OnInstanceInit()
    {
        base.OnInstanceInit();

        for (int i = 0; i < MAX_CHEST_SLOTS; i++)
        {
            ChestData newChest = new ChestData();
            newChest.OnChestReadyEvent += OnChestDataReady;
            newChest.InitFromSavedData(ChestData.CHEST_TIMER_EMPTY);
            chests[i] = newChest;
        }

        for (int i = 0; i < MAX_TIMER_SLOTS; i++)
        {
            ChestData newChest = new ChestData();
            newChest.isFreeChest = true;
            newChest.OnChestReadyEvent += OnChestDataReady;
            freeChests[i] = newChest;
            
            newChest.chestSize = ChestSize.free;
            if(GameData.ACTIVE_SEASON != SpecialEvent.None)
            {
                newChest.chestSize = FreeChestSizeForSeason(GameData.ACTIVE_SEASON);
            }
            // The free chest's timer is started only if the fresh object reports Empty.
            if(newChest.chestState == ChestData.ChestState.Empty) { newChest.StartChestTimer(); }
        }
       
        // Unity's int Random.Range excludes the maximum, so the seed lies in 1..int.MaxValue-1 and
        // is never 0, the value LoadFromSave treats as no saved seed.
        chestShuffleSeed = UnityEngine.Random.Range(1, int.MaxValue);

        ShuffleChestDropOrder(chestShuffleSeed);

        for(int i = 0; i < chestDisplayData.Length; ++i) m_displayDataDict.Add(chestDisplayData[i].size, chestDisplayData[i]);

        // Removing before adding keeps a single subscription even if initialisation runs again;
        // removing an absent handler does nothing.
        GameData.OnSpecialEventUpdate -= this.OnSeasonChange;
        GameData.OnSpecialEventUpdate += this.OnSeasonChange;
       
    }

    /// <summary>
    /// Restores slot state from parallel arrays; timers and sizes are read by the same index, so
    /// sizes must be at least as long as timers. Free slots are restored as the free size of the
    /// active season, as at initialisation.
    /// </summary>
    public void LoadFromSave(int[] timers, int[] sizes, int[] freeTimers, int shuffleSeed, int discoverIndex)
    {
        // Entries beyond the slot count are ignored; a shorter array leaves the remaining slots as
        // they were.
        for (int i = 0; i < timers.Length; i++)
        {
            if (i < chests.Length)
            {
                chests[i].InitFromSavedData(timers[i]);
                chests[i].chestSize = (ChestSize)sizes[i];
            }
        }
        for (int i = 0; i < freeTimers.Length; i++)
        {
            if (i < freeChests.Length)
            {
                freeChests[i].InitFromSavedData(freeTimers[i]);
                freeChests[i].chestSize = FreeChestSizeForSeason(GameData.ACTIVE_SEASON);
            }
        }

        // A saved seed of 0 means none was stored, so a fresh non-zero seed is drawn; the shuffle
        // is rebuilt so the restored index points into the same order as before saving, provided
        // the weights are unchanged.
        chestShuffleSeed = shuffleSeed == 0 ? UnityEngine.Random.Range(1, int.MaxValue) : shuffleSeed;
        chestDiscoverIndex = discoverIndex;
        ShuffleChestDropOrder(chestShuffleSeed);

        if (OnStateLoaded != null) OnStateLoaded();
    }

    public void ResetData()
    {
        for (int i = 0; i < chests.Length; i++)
        {
            chests[i].InitFromSavedData(ChestData.CHEST_TIMER_EMPTY);
        }
        for (int i = 0; i < freeChests.Length; i++)
        {
            // Free slots are reloaded with the free chest unlock duration as their timer value
            // rather than with the empty marker.
            freeChests[i].InitFromSavedData(GameBalance.gameBalance.ChestDef.free.UNLOCK_DURATION);
        }
        
        if(OnStateLoaded != null) OnStateLoaded();
    }

    /// <summary>
    /// Fills the first Empty slot, lowest index first, with the given size; returns false and
    /// changes nothing when every slot is occupied.
    /// </summary>
    public bool TryAddChest(ChestSize chestSize)
    {
        for (int i = 0; i < chests.Length; i++)
        {
            if (chests[i].chestState == ChestData.ChestState.Empty)
            {
                chests[i].ActivateChest();
                chests[i].chestSize = chestSize;
                if (OnChestAdded != null)OnChestAdded();
                return true;
            }
        }
        return false;
    }

    public bool CanAddChest()
    {
        for (int i = 0; i < chests.Length; i++)
        {
            if (chests[i].chestState == ChestData.ChestState.Empty)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the size at chestDiscoverIndex and advances the index, wrapping at the end. Example:
    /// with 10 entries and index 9, entry 9 is returned and the index resets to 0.
    /// </summary>
    public ChestSize DiscoverNextChest()
    {

        // The modulo keeps a restored index in range if the list is now shorter than when it was
        // saved.
        ChestSize size = this.m_shuffledChestRolls[this.chestDiscoverIndex % m_shuffledChestRolls.Count];
        this.chestDiscoverIndex++;
        if (chestDiscoverIndex >= m_shuffledChestRolls.Count)
        {
     
            chestDiscoverIndex = 0;
        }
        // During Halloween or Harvest an iron result may be replaced by the seasonal chest
        // according to the balance chance; the index has already advanced either way.
        switch(GameData.ACTIVE_SEASON)
        {
            case SpecialEvent.Halloween:
                if(size == ChestSize.iron && ResourceManager.RollForChance(GameBalance.gameBalance.spookyChestReplaceChance)){
                    size = ChestSize.pumpkin;
                }
                break;
            case SpecialEvent.Harvest:
                if(size == ChestSize.iron && ResourceManager.RollForChance(GameBalance.gameBalance.harvestChestReplaceChance)){
                    size = ChestSize.harvest_small;
                }
                break;
        }

        return size;
    }
    
    public void StartChestOpen(ChestSize p_size, bool repeatChest = false)
    {
        // repeatChest lets a new open start while an earlier animation is still alive.
        if (ChestOpenInstance != null && !repeatChest)
        {
            return;
        }

        if (p_size == ChestSize.ender) RecordsController.IncrementRecord(Record.EnderChestsOpened);

        // Rolls are computed on the shared ChestDef object, and that same object is passed to
        // GameData and to the animation, so both see one set of rolls.
        ChestDrops ChestRollDefinition = GameBalance.gameBalance.ChestDef;
        ChestRollDefinition.CalculateRolls(p_size);

        GameData.handleChestDrops(ChestRollDefinition);

        // The enum name builds the path, so gold loads Chests/gold/ChestAnimation; sizes without
        // their own prefab use chestOpenScenePrefab.
        GameObject t_animationPrefab = Resources.Load("Chests/" + p_size + "/ChestAnimation") as GameObject;
        if (t_animationPrefab != null)
            ChestOpenInstance = Instantiate(t_animationPrefab);
        else
            ChestOpenInstance = Instantiate(chestOpenScenePrefab);
        
        ChestAnimationNew chestAnimationController = ChestOpenInstance.GetComponent<ChestAnimationNew>();
        chestAnimationController.SetupWithChestData(ChestRollDefinition);
        
        if(OnChestOpenEvent != null)OnChestOpenEvent();
    }

    public void UpdateTimersFromResume(DateTime lastResume)
    {
        // Elapsed time comes from UnbiasedTime. If the clock reads earlier than lastResume, zero
        // seconds elapse rather than a negative amount. Seconds are truncated, so 90.9 s counts as
        // 90, and only slots in the Timer state advance.
        int elapsedSeconds = 0;
        DateTime t_now = UnbiasedTime.Instance.UtcNow();
        if (t_now > lastResume) { elapsedSeconds = (int)t_now.Subtract(lastResume).TotalSeconds; }
        for (int i = 0; i < chests.Length; i++)
        {
            if (chests[i].chestState == ChestData.ChestState.Timer)
                chests[i].UpdateTimerFromResume(elapsedSeconds); 
        }
        for (int i = 0; i < freeChests.Length; i++)
        {
            if (freeChests[i].chestState == ChestData.ChestState.Timer)
                freeChests[i].UpdateTimerFromResume(elapsedSeconds); 
        }
        if (OnStateLoaded != null) OnStateLoaded();
    }
    
    public int[] GetSerializedFreeTimerData()
    {
        // Encodes each free slot the way LoadFromSave expects: Empty and Active map to their
        // marker constants, Ready to 0, and Timer to the remaining seconds.
        int[] timers = new int[MAX_TIMER_SLOTS];
        for (int i = 0; i < freeChests.Length; i++)
        {
            switch (freeChests[i].chestState)
            {
                case ChestData.ChestState.Empty:
                    timers[i] = ChestData.CHEST_TIMER_EMPTY;
                    break;
                case ChestData.ChestState.Active:
                    timers[i] = ChestData.CHEST_TIMER_ACTIVE;
                    break;
                case ChestData.ChestState.Ready:
                    timers[i] = 0;
                    break;
                case ChestData.ChestState.Timer:
                    timers[i] = freeChests[i].remainDurationSeconds;
                    break;
            }
        }
        
        return timers;
    }

    public int[] GetSerializedTimerData()
    {
        // Same encoding as GetSerializedFreeTimerData, applied to the main slots.
        int[] timers = new int[MAX_CHEST_SLOTS];
        for (int i = 0; i < chests.Length; i++)
        {
            switch (chests[i].chestState)
            {
                case ChestData.ChestState.Empty:
                    timers[i] = ChestData.CHEST_TIMER_EMPTY;
                    break;
                case ChestData.ChestState.Active:
                    timers[i] = ChestData.CHEST_TIMER_ACTIVE;
                    break;
                case ChestData.ChestState.Ready:
                    timers[i] = 0;
                    break;
                case ChestData.ChestState.Timer:
                    timers[i] = chests[i].remainDurationSeconds;
                    break;
            }
        }
        
        return timers;
    }


    public int[] GetSerializedChestSize()
    {
        // Enum values as ints in slot order, read back by LoadFromSave as its sizes array.
        int[] res = new int[chests.Length];
        for (int i = 0; i < chests.Length; i++)
        {
            res[i] = (int)chests[i].chestSize;
        }
        return res;
    }   

    public int GetNumTimerChests()
    {
        int res = 0;
        for (int i = 0; i < chests.Length; i++)
        {
            if (chests[i].chestState == ChestData.ChestState.Timer)
                res++;
        }
        return res;
    }

    /// <summary>
    /// Counts every non-Empty slot, so Active, Timer and Ready slots all count.
    /// </summary>
    public int GetNumActiveChests()
    {
        int res = 0;
        for (int i = 0; i < chests.Length; i++)
        {
            if (chests[i].chestState != ChestData.ChestState.Empty)
                res++;
        }
        return res;
    }

    public int GetNumReadyChests()
    {
        int res = 0;
        for (int i = 0; i < chests.Length; i++)
        {
            if (chests[i].chestState == ChestData.ChestState.Ready)
                res++;
        }
        return res;
    }

    public bool CanStartChestTimer()
    {
        // Only main slots are counted; with MAX_TIMER_SLOTS of 1, this is true only while no main
        // chest is on a timer.
        int numTimerChests = GetNumTimerChests();
        return numTimerChests < MAX_TIMER_SLOTS;
    }

    private void OnChestDataReady(ChestData readyChest)
    {
        if(this.OnChestReadyEvent!= null)OnChestReadyEvent();
    }

    private void ShuffleChestDropOrder(int seed)
    {
        // Rebuilds the pool from the current weights, so with unchanged weights the same seed
        // always yields the same order.
        m_baseChestRolls = new List<ChestSize>();
        m_baseChestRolls.AddRange(Enumerable.Repeat(ChestSize.iron, GameBalance.gameBalance.ironChestWeight));
        m_baseChestRolls.AddRange(Enumerable.Repeat(ChestSize.gold, GameBalance.gameBalance.goldChestWeight));
        m_baseChestRolls.AddRange(Enumerable.Repeat(ChestSize.silver, GameBalance.gameBalance.silverChestWeight));
        m_baseChestRolls.AddRange(Enumerable.Repeat(ChestSize.diamond, GameBalance.gameBalance.diamondChestWeight));
        
        m_shuffledChestRolls = new List<ChestSize>(m_baseChestRolls);

        Random random = new Random(seed);
        // Each entry gets a random key from the seeded generator, so the same seed gives the same
        // order. (A comparer answering at random makes .NET's sort throw.)
        m_shuffledChestRolls = m_shuffledChestRolls.OrderBy(x => random.Next()).ToList();
 
        // Moves iron into the first two positions where possible by swapping each non-iron entry
        // with the next iron after it. Example: gold, silver, iron, iron becomes iron, silver,
        // gold, iron and then iron, iron, gold, silver. It stops if fewer than two entries exist
        // or no later iron remains.
        int spacing = 2;
        for(int i = 0; i < spacing; ++i)
        {
            if(m_shuffledChestRolls.Count < spacing) break;
            if(m_shuffledChestRolls[i] == ChestSize.iron) continue;
            
            int ironIndex = m_shuffledChestRolls.IndexOf(ChestSize.iron, i+1);
            if(ironIndex == -1) break;
            m_shuffledChestRolls[ironIndex] = m_shuffledChestRolls[i];
            m_shuffledChestRolls[i] = ChestSize.iron;
        }
    }

    public ChestDisplayData GetDisplayDataForSize(ChestSize size)
    {
        // Sizes absent from the inspector data fall back to defaultDisplayData.
        if(m_displayDataDict.ContainsKey(size)) return m_displayDataDict[size];
        return this.defaultDisplayData;
    }

    public void _debugLogchestOrder()
    {
        StringBuilder builder = new StringBuilder();
        for(int i = 0; i < m_shuffledChestRolls.Count; ++i)
        {
            builder.Append(((int)m_shuffledChestRolls[i]).ToString());
            builder.Append(",");
        }

    }

    public int GetRunicCostForIAPChestSize(ChestSize p_size) 
    {
        // Premium chest prices come from the balance data; any other size costs 0.
        switch(p_size)
        {
            case ChestSize.harvest_premium:
                return GameBalance.gameBalance.HarvestPremiumChestCost;
            case ChestSize.pumpkin_premium:
                return GameBalance.gameBalance.PumpkinPremiumChestCost;
            case ChestSize.gold_premium:
                return GameBalance.gameBalance.GoldPremiumChestCost;
            case ChestSize.diamond_premium:
                return GameBalance.gameBalance.DiamondPremiumChestCost;
            case ChestSize.supermagical_premium:
             return GameBalance.gameBalance.SuperMagicalPremiumChestCost;
             default:
                 return 0;
        }
    }

    private void OnSeasonChange()
    {
        // Free slots switch to the new season's free size, and the drop order is rebuilt from the
        // same seed while chestDiscoverIndex is kept.
        for(int i = 0; i < freeChests.Length; ++i)
        {
            freeChests[i].chestSize = FreeChestSizeForSeason(GameData.ACTIVE_SEASON);
        }
        this.ShuffleChestDropOrder(this.chestShuffleSeed);
    }

}
