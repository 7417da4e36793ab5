/*
 * Counts blocks broken in the top biome and turns each completed count into a discovered chest in
 * ChestController. Initialisation computes the goal and subscribes to block breaks, so
 * BlockLevelManager.Instance must exist first. A temporary goal set from outside stays in force
 * until the next chest is found.
 */
using System;
using UnityEngine;

public class ChestDiscoverController : M8.SingletonBehaviour<ChestDiscoverController>
{
    private const int WALLS_REQUIRED_PER_CHEST = 1000;

    public int wallBrokenProgress { get; private set; }
    public int wallBrokenRequired { get; private set; }

    public event Action<ChestSize> OnChestDiscovered;
    public event Action OnDiscoverProgress;
    public event Action OnDiscoverProgressWrongBiome;
    public event Action OnStateLoaded;

    protected override void OnInstanceInit()
    {
        base.OnInstanceInit();
        UpdateWallGoal();
        BlockLevelManager.Instance.OnBlockBreak += BlockLevelManager_instance_OnBlockBreak;
    }

    public void BlockLevelManager_instance_OnBlockBreak(BlockIndex brokenBlock)
    {
        Biomes topBiome = (Biomes)GameData.TopBiomeIndex();
        BlockData blockData = BlockLevelManager.BlockDataDict[brokenBlock];
        // Breaks outside the top biome add no progress unless the current biome is a special
        // non-cannon one; listeners are told instead.
        if (BiomeController.CurrentBiome.biomeLocation != topBiome && !BiomeController.IsBiomeSpecialNonCannon(BiomeController.CurrentBiome.biomeLocation))
        {
            if (OnDiscoverProgressWrongBiome != null) OnDiscoverProgressWrongBiome();
            return;
        }

        {
            wallBrokenProgress++;

            // When every slot is full, the clamp below holds progress at the goal, so the first
            // break after a slot frees up yields the chest. Example: goal 1000, progress 999
            // becomes 1000, a slot is free, the chest is added, and progress returns to 0.
            if (wallBrokenProgress >= wallBrokenRequired && ChestController.instance.CanAddChest())
            {
                ChestSize size = ChestController.instance.DiscoverNextChest();
                // The tutorial chest replaces the rolled size, but DiscoverNextChest has already
                // advanced the discovery index.
                if(TutorialController.IsTutorialEnabled(TutorialType.FTE4_chest))
                {
                    size = ChestSize.tutorial;
                }
                if (ChestController.instance.TryAddChest(size)){
                    wallBrokenProgress -= wallBrokenRequired;
                    wallBrokenProgress = Math.Max(0, wallBrokenProgress);
                    if(OnChestDiscovered != null) OnChestDiscovered(size);
                    TempWallGoalSet = false;
                    UpdateWallGoal();
                }
            }
            wallBrokenProgress = Mathf.Clamp(wallBrokenProgress, 0, wallBrokenRequired);
            if (OnDiscoverProgress != null) OnDiscoverProgress();
        }
    }

    public void UpdateWallGoal()
    {
        if (TempWallGoalSet) return;
        wallBrokenRequired = WALLS_REQUIRED_PER_CHEST;
        if(StatController.CalculatedStats[Stat.ChestFindCount] > 0) {
            // Example: a ChestFindCount of 250.7 lowers the goal to 750, while 950 would give 50,
            // which is raised to the floor of 100.
            wallBrokenRequired -= Mathf.FloorToInt(StatController.CalculatedStats[Stat.ChestFindCount]);
            wallBrokenRequired = Math.Max(100, wallBrokenRequired);
        }
    }

    private bool TempWallGoalSet = false;

    public void SetTempWallGoal(int wallGoal)
    {
        TempWallGoalSet = true;
        wallBrokenRequired = wallGoal;
    }

    public void LoadFromSave(int progress)
    {
        wallBrokenProgress = progress;
        if (OnStateLoaded != null) OnStateLoaded();
    }

}
