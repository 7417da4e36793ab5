/*
 * Keeps one biome's weighted block table and the block being dug, and estimates how many blocks
 * idle damage would break over a span of seconds. InitBlockData builds the table from the shared
 * balance definitions, scaling weights by luck, and getNextLevel draws from it by weight.
 * BackgroundBlocks runs that draw repeatedly on a queued worker, spending idle damage on each
 * block, and passes a count per block type to the callback through the main-thread dispatcher. The
 * table holds the balance definitions themselves, so weight and health changes are shared with
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Biome
{
    public List<Block> currentBlocks = new List<Block>();
    public Block currentBlock;
    public int CurrentTotalBlockWeight;
    public Biomes biomeLocation;
    public double AverageBlockHealth;
    public List<AudioClip> currentBlockPickUpAudio = new List<AudioClip>();
    public static Block specialCloverBlock;
    public bool isDayNightEnabled;

    public Biome()
    {

    }


    public void BackgroundBlocks(int seconds, System.Action<Dictionary<BlockIndex, int>> actionReference)
    {
        if (GameData.hopperUnlocked)
        {
            // Hopper efficiency scales the time. Efficiency 40 gives 0.1 + 0.4 = 0.5, so 3600 s
            // becomes 1800 s. Math.Min keeps efficiency above 90 from stretching it past the given
            // seconds, and the cast truncates.
            seconds = Math.Min(seconds, (int)(seconds * (.1f + (StatController.CalculatedStats[Stat.HopperEfficiency] / 100f))));
        }
        else
        {
            seconds = 0;
        }

        ThreadController.QueueThread(() => {
            beginBackgroundBlockCollection(seconds, actionReference);
        });
    }

    void beginBackgroundBlockCollection(int seconds, System.Action<Dictionary<BlockIndex, int>> callback)
    {
        //a watchdog on the main thread ends the collection after 5 seconds
        try
        {
            bool watchDogExpired = false;

            UnityMainThreadDispatcher.Instance().Enqueue(() => {
                GameLogic.Instance.StartCoroutineWithDelay(() => {
                    watchDogExpired = true;
                }, 5);
            });

            // Every exit below gives the callback either null or a non-empty count, never an empty
            // dictionary, and always by way of the main-thread dispatcher.
            Dictionary<BlockIndex, int> blocksDictionary = new Dictionary<BlockIndex, int>();
            IdleDamageController.RecalcIdleDamage();

            double remainingDamage = IdleDamageController.currentIdleHitDamage * seconds;

            if (remainingDamage <= 0)
            {
                UnityMainThreadDispatcher.Instance().Enqueue(() => {
                    callback(null);
                });
                return;
            }

            while (remainingDamage > 0)
            {
                if (watchDogExpired)
                {
                    if (blocksDictionary.Count > 0)
                    {
                        UnityMainThreadDispatcher.Instance().Enqueue(() => {
                            callback(blocksDictionary);
                        });
                    }
                    else
                    {
                        UnityMainThreadDispatcher.Instance().Enqueue(() => {
                            callback(null);
                        });
                    }
                    return;
                }

                // Drawn without setting currentBlock, which the main thread hits and reads
                // meanwhile.
                Block nextBlock = getNextLevel(false);

                if (nextBlock.BlockType == BlockIndex.Runic)
                {
                    //don't log runic blocks
                    continue;
                }

                // A block counts only if the remaining damage covers its full health. The last,
                // partly damaged block is not counted, though its health is still subtracted: 250
                // damage against 100-health blocks counts two.
                if (remainingDamage >= nextBlock.BlockBaseHealth)
                {
                    if (blocksDictionary.ContainsKey(nextBlock.BlockType))
                    {
                        blocksDictionary[nextBlock.BlockType]++;
                    }
                    else
                    {
                        blocksDictionary.Add(nextBlock.BlockType, 1);
                    }
                }
                

                // A zero-health block would never use up the damage, so the remaining damage is
                // set to zero to end the loop.
                if (nextBlock.BlockBaseHealth <= 0)
                {
                    remainingDamage = 0;
                }
                remainingDamage -= nextBlock.BlockBaseHealth;
            }

            if(blocksDictionary.Count == 0)
            {
                UnityMainThreadDispatcher.Instance().Enqueue(() => {
                    callback(null);
                });
                return;
            }

            UnityMainThreadDispatcher.Instance().Enqueue(() => {
                callback(blocksDictionary);
            });
        }
        catch (Exception e)
        {
            // A failure ends the collection with null and logs the exception message, both queued
            // onto the main thread.
            UnityMainThreadDispatcher.Instance().Enqueue(() => {
                callback(null);
            });
            UnityMainThreadDispatcher.Instance().Enqueue(() => {
                Analytics.LogError("BackgroundBlockException:" + e.Message);
            });
        }
    }

    public void RefreshBiome()
    {
        // The block being dug is captured and restored after the table is rebuilt. Because
        // InitBlockData calls UpdateStats on every definition, a current block taken from this
        // biome still has its health reset to base.
        Block lastBlockHit = null;
        if (currentBlock != null)
        {
            lastBlockHit = currentBlock;
        }
        InitBlockData();
        if (lastBlockHit != null)
        {
            currentBlock = lastBlockHit;
        }
    }

    public void InitBlockData()
    {
        currentBlocks = new List<Block>();
        CurrentTotalBlockWeight = 0;
        double overallHealth = 0;
        int blockCount = 0;
        foreach (KeyValuePair<BlockIndex, Block> blockData in GameBalance.gameBalance.BiomeDef[biomeLocation])
        {
            // Current weight is the base weight plus luck times the luck weight, truncated: base
            // 10, luck 3 and luck weight 0.5 give 11.
            GameBalance.gameBalance.BiomeDef[biomeLocation][blockData.Key].BlockCurrentWeight = (int)(GameBalance.gameBalance.BiomeDef[biomeLocation][blockData.Key].BlockBaseWeight + (StatController.CalculatedStats[Stat.Luck] * GameBalance.gameBalance.BiomeDef[biomeLocation][blockData.Key].BlockBaseLuckWeight));

            GameBalance.gameBalance.BiomeDef[biomeLocation][blockData.Value.BlockType].UpdateStats();
            overallHealth += GameBalance.gameBalance.BiomeDef[biomeLocation][blockData.Value.BlockType].BlockBaseHealth;
            blockCount++;
            CurrentTotalBlockWeight += GameBalance.gameBalance.BiomeDef[biomeLocation][blockData.Value.BlockType].BlockCurrentWeight;
            currentBlocks.Add(GameBalance.gameBalance.BiomeDef[biomeLocation][blockData.Value.BlockType]);
        }

        // A plain mean of base health over the biome's blocks, not weighted by how often each is
        // drawn.
        AverageBlockHealth = overallHealth / blockCount;

        if (currentBlock == null)
        {
            currentBlock = currentBlocks[0];
        }
    }


    public AudioClip getBlockDigAudio()
    {
        return currentBlock.BlockDigAudio[UnityEngine.Random.Range(0, currentBlock.BlockDigAudio.Count)];
    }

    public AudioClip getBlockBreakAudio()
    {
        return currentBlock.BlockBreakAudio[UnityEngine.Random.Range(0, currentBlock.BlockBreakAudio.Count)];
    }

    public AudioClip getBlockPickUpAudio()
    {
        if (currentBlockPickUpAudio.Count == 0)
        {
            currentBlockPickUpAudio.Add(Resources.Load("Audio/Blocks/blockpickup1") as AudioClip);
            currentBlockPickUpAudio.Add(Resources.Load("Audio/Blocks/blockpickup2") as AudioClip);
        }

        return currentBlockPickUpAudio[UnityEngine.Random.Range(0, currentBlockPickUpAudio.Count)];
    }

    public void SetNextBlock(Block blockToSet)
    {
        currentBlock = blockToSet;
    }

    public void CleanUpBlock()
    {
        // Restores full health and clears the interaction flag, so the same Block object starts
        // fresh the next time it is drawn.
        currentBlock.BlockCurrentHealth = currentBlock.BlockBaseHealth;
        currentBlock.hasPlayerInteracted = false;
    }


    public Block getNextLevel(bool setCurrentBlock = true)
    {
        Block nextBlock = currentBlock;
        // The roll is walked down the table, subtracting each weight until it lands inside one:
        // with weights 5, 3 and 2, a roll of 6 passes the first (6 − 5 = 1) and picks the second.
        // If no block catches the roll, the current block is returned.
        int weightRoll = ResourceManager.rand.Next(0, CurrentTotalBlockWeight);
        for (int i = 0; i < currentBlocks.Count; i++)
        {
            if (weightRoll < currentBlocks[i].BlockCurrentWeight)
            {
                nextBlock = currentBlocks[i];
                break;
            }
            weightRoll = weightRoll - currentBlocks[i].BlockCurrentWeight;
        }
        if (setCurrentBlock)
        {
            currentBlock = nextBlock;
        }
        return nextBlock;
    }

    public void hitCurrentBlockHealth(double hit, bool isPassiveHit)
    {
        currentBlock.BlockCurrentHealth -= hit;
        // Only active hits set the flag; passive hits never clear it, and only CleanUpBlock does.
        if (isPassiveHit == false)
        {
            currentBlock.hasPlayerInteracted = !isPassiveHit;
        }
    }

    public double getCurrentBlockHealth()
    {
        return currentBlock.BlockCurrentHealth;
    }

    public double getCurrentBlockBaseHealth()
    {
        return currentBlock.BlockBaseHealth;
    }

    public Biomes getBiomeType()
    {
        return biomeLocation;
    }
}
