using System;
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

    private static FurnaceController _instance = null;
    public static FurnaceController Instance { get { return _instance; } }

    public static event Action FurnaceTimerTick;
    public static event Action FurnaceOpComplete;
    public static event Action FurnaceConversionDone;
    public static event Action FurnaceDupeEvent;
    public static event Action<Sprite> FurnaceAnimationEvent;
    public static event Action FurnaceBoostTimerTick;
    public static event Action SelectedBlockChanged;

    public static bool FurnaceActive { get; private set; }
    public static int CraftQueueSize { get; private set; }
    public static BlockIndex SelectedBlock { get; set; }

    public FurnaceOperation CurrentOperation { get; private set; }
    public int QueueTotalSize { get; private set; }
    public int AdBoostDurationSec { get; set; }
    public bool FurnaceAdBoosted { get; private set; }

    void Awake()
    {
        _instance = this;
    }

    public static void SetupFromLoad(BlockIndex block, int remainingSecondsOnOp, int queueCount, int queueTotal)
    {
        throw new NotImplementedException();
    }

    public static float CurrentOpFloatProgress()
    {
        throw new NotImplementedException();
    }

    public static string CurrentOpSecondsString()
    {
        throw new NotImplementedException();
    }

    public bool CanConvert(BlockIndex block, int count)
    {
        throw new NotImplementedException();
    }

    public int ConvertableQuantity(BlockIndex block)
    {
        throw new NotImplementedException();
    }

    public bool ConvertNum(BlockIndex block, int count)
    {
        throw new NotImplementedException();
    }

    public void CancelOps()
    {
        throw new NotImplementedException();
    }

    public Sprite[] CurrentFurnaceSpiteArray()
    {
        throw new NotImplementedException();
    }

    public void ActivateBoost(int seconds)
    {
        throw new NotImplementedException();
    }

    public void SetupBoostFromResume(DateTime lastTime)
    {
        throw new NotImplementedException();
    }

    public void SetupBoostFromResume(DateTime lastTime, int boostDurationSec)
    {
        throw new NotImplementedException();
    }

    public void HandleIdleReturnTime(int secondsAway)
    {
        throw new NotImplementedException();
    }
}
