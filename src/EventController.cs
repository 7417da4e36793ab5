/*
 * Sets up seasonal event content by adding event blocks to biome definitions and listening to
 * block breaks to hand out seasonal rewards. Init first undoes any previous setup, removing the
 * event blocks and unsubscribing the handler, so calling it again for another event neither stacks
 * handlers nor leaves old blocks behind. CheckEventBlockBreak reads GameData.ACTIVE_SEASON at each
 * break rather than the event Init received.
 */
using System.Collections.Generic;

public static class EventController
{

    public const string SEASON_NONE = "none";
    public const string SEASON_HARVEST = "harvest";
    public const string SEASON_WINTER = "winter";
    public const string SEASON_HALLOWEEN = "halloween";
    public const string SEASON_NEWYEAR = "newyear";
    public const string SEASON_LUCKY = "lucky";
    public const string SEASON_EASTER = "easter";
    public static readonly List<string> SEASON_LIST = new List<string>{SEASON_NONE, SEASON_HARVEST, SEASON_WINTER, SEASON_HALLOWEEN, SEASON_NEWYEAR, SEASON_LUCKY, SEASON_EASTER};

    public static void Init(SpecialEvent eventToProcess)
    {
        ResetEventBlocks();
        switch (eventToProcess)
        {
            case SpecialEvent.Lucky:

                BlockLevelManager.AddBlockToAllBiomes(BlockIndex.Clover, 1f);

                BlockLevelManager.Instance.OnBlockBreak += CheckEventBlockBreak;

                break;

            case SpecialEvent.Winter:

                BlockLevelManager.AddBlockToBiome(Biomes.Snow, BlockIndex.WinterCandy, 1f);

                BlockLevelManager.Instance.OnBlockBreak += CheckEventBlockBreak;

                break;

            // Harvest, NewYear and Halloween add no blocks; only the break handler is attached.
            case SpecialEvent.Harvest:
                BlockLevelManager.Instance.OnBlockBreak += CheckEventBlockBreak;
                break;

            case SpecialEvent.NewYear:
                BlockLevelManager.Instance.OnBlockBreak += CheckEventBlockBreak;
                break;

            case SpecialEvent.Halloween:
                BlockLevelManager.Instance.OnBlockBreak += CheckEventBlockBreak;
                break;
            
            default:
                break;
        }
    }

    private static void ResetEventBlocks()
    {
        foreach(KeyValuePair<Biomes, Dictionary<BlockIndex, Block>> biomeDict in GameBalance.gameBalance.BiomeDef)
        {
            // WinterCandy is checked only in the Snow biome, the one place Init adds it, while
            // Clover is removed from every biome that has it.
            if(biomeDict.Key == Biomes.Snow)
            {
                if(biomeDict.Value.ContainsKey(BlockIndex.WinterCandy)) BlockLevelManager.RemoveBlockFromBiome(biomeDict.Key, BlockIndex.WinterCandy); 
            }

            if(biomeDict.Value.ContainsKey(BlockIndex.Clover)) BlockLevelManager.RemoveBlockFromBiome(biomeDict.Key, BlockIndex.Clover); 
        }

        // Removing a handler that is not attached does nothing, so this is harmless on the first
        // call.
        BlockLevelManager.Instance.OnBlockBreak -= CheckEventBlockBreak;
    }

    private static void  CheckEventBlockBreak(BlockIndex lastBlockBroke)
    {
        double rand;

        // Only Winter and NewYear have break rewards; Lucky, Harvest and Halloween reach the
        // default branch.
        switch(GameData.ACTIVE_SEASON)
        {
            case SpecialEvent.NewYear:
            case SpecialEvent.Winter:
                
                if (lastBlockBroke == BlockIndex.Snow)
                {
                    // NextDouble returns a value in [0,1), so a chance of 0 never awards and a
                    // chance of 1 always does.
                    rand = ResourceManager.rand.NextDouble();
                    if (rand < GameData.SNOWFLAKE_CHANCE_SNOWFLAKEPPS)
                    {                        
                        AudioManager.Play(ResourceManager.AudioLabel.ChestItemSpecial, 0);
                        ResourceManager.imagePulse.showIndicator(UnityEngine.Resources.Load("Textures/Items/Seasonal/snowflake") as UnityEngine.Texture2D);
                        GameData.AwardUnlockableSeasonalItem(SeasonalItem.Snowflake);
                        // The chance is passed by ref so the call can replace it after each award,
                        // with the base chance given alongside.
                        GameData.recalculateDropChance(Struts.ItemType.SeasonalItem, 3, ref GameData.SNOWFLAKE_CHANCE_SNOWFLAKEPPS, GameData.BASE_SNOWFLAKE_CHANCE_SNOWFLAKEPPS);
                    }
                }

                if (PickaxeController.ActivePickaxe == Pickaxe.Candy && lastBlockBroke == BlockIndex.WinterCandy)
                {
                    // The achievement fires on every candy-pickaxe break of a WinterCandy block.
                    // The hat needs the pickaxe treasure, is skipped once owned, and otherwise
                    // drops with a 0.25 chance.
                    Achievements.UnlockSpecial(Achievements.SpecialAchievementEvent.CandyPickaxeonCandyBlock, 0);
                    if (!GameData.seasonalTreasures[(int)SeasonalGear.hat] && GameData.seasonalTreasures[(int)SeasonalGear.pickaxe])
                    {
                        rand = ResourceManager.rand.NextDouble();
                        if (rand < .25)
                        {
                            AudioManager.Play(ResourceManager.AudioLabel.ChestItemPickaxe, 0);
                            ResourceManager.imagePulse.showIndicator(UnityEngine.Resources.Load("Textures/Items/Seasonal/Santahat") as UnityEngine.Texture2D);
                            GameData.seasonalTreasures[(int)SeasonalGear.hat] = true;
                            // Recomputed right after the hat treasure is granted so its effect
                            // applies at once.
                            GameData.updatePPS();
                        }
                    }
                }
                break;

            default:
                break;
        }
    }

    public static void CreateCurrentSeasonalPopup()
    {
        // Only Halloween and Harvest have a welcome popup; other seasons show nothing.
        switch(GameData.ACTIVE_SEASON)
        {
            case SpecialEvent.Halloween:
                UIWelcomeToV33Modal.CreateWithoutDelay();
                break;
            case SpecialEvent.Harvest:
                UIVersion35Harvest2017.CreateWithoutDelay();
                break;
        }
    }
}
