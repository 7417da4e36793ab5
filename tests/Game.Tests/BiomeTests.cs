/*
 * Each test runs a scenario in its own launch through Start.Launch, building a GameRun on a data
 * path. The scenario presses UI buttons and the mob, advances game time with Run, and then checks
 * biome unlock flags, block inventory, the current biome, mob win records and the boss modal.
 * ClickMapButton and Unlock drive the unlock flow, and PressMob and TapMobUntilGone drive the mob.
 * TapMobUntilGone is internal so other test classes can reuse it. Each scenario ends by asserting
 * that run.Errors is empty.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Biomes and mobs: unlocking a biome from the biome map or its IMGUI popup, travelling, and the
/// mobs that appear, are tapped wave by wave, win or fail, and the boss's trophy.
/// </summary>
public class BiomeTests
{
    /// <summary>
    /// Opens the biome tab and presses the map button for that biome; Single throws if zero or
    /// several buttons carry that biome, which fails the test.
    /// </summary>
    internal static void ClickMapButton(Biomes p_biome)
    {
        UIScreenManager.UIScreen map = GameRun.Tab("BiomeScreen");
        GameRun.Press(map.GetComponentsInChildren<UIBiomeMapButton>().Single(b => b.biome == p_biome).GetComponent<Button>());
    }

    private static void Unlock(GameRun p_run)
    {
        // Calls the popup's UnlockBiome directly instead of pressing a button, then runs half a
        // second so the outcome (a message, closing screens, travel) can start before the caller
        // checks it.
        UIScreenManager.Instance.GetScreenComponent<UIBiomeUnlockPopup>().UnlockBiome();
        p_run.Run(0.5f);
    }

    [Fact]
    public void UnlockingABiomeSpendsItsCostInOrderAndTravelsThere()
    {
        // A new data path per test means the scenario starts with no saved progress from another
        // test.
        Start.Launch(typeof(BiomeTests), nameof(UnlockBiome), Start.NewDataPath());
    }

    private static void UnlockBiome(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            ItemCost desert = GameBalance.gameBalance.BiomeCost[Biomes.Desert];
            ItemCost snow = GameBalance.gameBalance.BiomeCost[Biomes.Snow];
            // Desert gets one block short of its cost and Snow exactly its cost; with a Desert
            // cost of 10, for instance, the popup text below reads "9/10".
            GameData.AddBlockToInventory(desert.currencyBlock, desert.cost - 1);
            GameData.AddBlockToInventory(snow.currencyBlock, snow.cost);

            // Too few blocks: the popup stays and shows what is held.
            ClickMapButton(Biomes.Desert);
            UIBiomeUnlockPopup popup = UIScreenManager.Instance.GetScreenComponent<UIBiomeUnlockPopup>();
            Assert.Equal((desert.cost - 1) + "/" + desert.cost, popup.costText.text);
            Unlock(run);
            // A refused unlock spends nothing and leaves the popup open.
            Assert.False(GameData.biomesUnlocked[(int)Biomes.Desert]);
            Assert.Equal(desert.cost - 1, GameData.activeBlockInventory[(int)desert.currencyBlock]);
            Assert.True(popup.gameObject.activeInHierarchy);

            // A skipped biome: enough blocks, but Desert is still locked, which the player is told.
            popup.RemoveModal();
            ClickMapButton(Biomes.Snow);
            Unlock(run);
            // Desert is not yet unlocked, so Snow is refused even though its blocks are all there,
            // and those blocks stay untouched.
            Assert.False(GameData.biomesUnlocked[(int)Biomes.Snow]);
            Assert.Equal(snow.cost, GameData.activeBlockInventory[(int)snow.currencyBlock]);
            Assert.True(ResourceManager.PopupViewController.PopupActive());
            run.Run(4f);

            UIScreenManager.Instance.GetScreenComponent<UIBiomeUnlockPopup>().RemoveModal();
            // One more block brings Desert to exactly its cost, so the successful unlock leaves 0
            // of that block.
            GameData.AddBlockToInventory(desert.currencyBlock, 1);
            ClickMapButton(Biomes.Desert);
            Unlock(run);
            Assert.True(GameData.biomesUnlocked[(int)Biomes.Desert]);
            Assert.Equal(0, GameData.activeBlockInventory[(int)desert.currencyBlock]);
            // A successful unlock closes every non-root screen; the two seconds after that give
            // the travel time to finish before the current biome is checked.
            Assert.False(UIScreenManager.Instance.HasActiveNonRootScreen());
            run.Run(2f);
            Assert.Equal(Biomes.Desert, BiomeController.CurrentBiome.biomeLocation);

            // The IMGUI popup's unlock button does the same for the next biome.
            BiomePopup biomePopup = new BiomePopup(Biomes.Snow);
            ResourceManager.PopupViewController.ShowPopup(biomePopup);
            run.Run(2f);
            // The button's rect is private, so it is read by reflection and its center is tapped
            // like a finger; renaming the field breaks this line.
            Rect button = ((LTRect)typeof(BiomePopup).GetField("unlockButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(biomePopup)).rect;
            GameRun.Tap(button.center);
            run.Run(2f);
            Assert.True(GameData.biomesUnlocked[(int)Biomes.Snow]);
            // Snow's blocks were held at exactly its cost, so the unlock leaves 0.
            Assert.Equal(0, GameData.activeBlockInventory[(int)snow.currencyBlock]);
            Assert.Equal(Biomes.Snow, BiomeController.CurrentBiome.biomeLocation);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void TravelChangesTheBiomeItsBlocksAndEffectAndIsSaved()
    {
        string dataPath = Start.NewDataPath();
        // Both launches share one data path: the first moves to Cave and quits, and the second,
        // with p_firstLaunch false, only checks that Cave came back from the saved data.
        Start.Launch(typeof(BiomeTests), nameof(Travel), dataPath, true);
        Start.Launch(typeof(BiomeTests), nameof(Travel), dataPath, false);
    }

    private static void Travel(string p_dataPath, bool p_firstLaunch)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            if (p_firstLaunch)
            {
                // Cave is still locked here, so SetBiome leaves the player in Plain.
                BiomeController.SetBiome(Biomes.Cave);
                run.Run(2f);
                Assert.Equal(Biomes.Plain, BiomeController.CurrentBiome.biomeLocation);

                // The unlock flags are set directly, which skips the cost path tested in
                // UnlockBiome.
                GameData.biomesUnlocked[(int)Biomes.Desert] = true;
                GameData.biomesUnlocked[(int)Biomes.Cave] = true;
                ClickMapButton(Biomes.Cave);
                run.Run(3f);
                Assert.Equal(Biomes.Cave, BiomeController.CurrentBiome.biomeLocation);
                // The block now shown must be one of the block types defined for Cave.
                Assert.Contains(BiomeController.CurrentBiome.currentBlock.BlockType, GameBalance.gameBalance.BiomeDef[Biomes.Cave].Keys);
                // The biome effect is instantiated under the new biome's node, and none is left
                // under Plain.
                Assert.NotNull(GameObject.Find("Biomes/Cave/BiomeEffect(Clone)"));
                Assert.Null(GameObject.Find("Biomes/Plain/BiomeEffect(Clone)"));
                PlayerLoop.Quit();
            }
            else
            {
                Assert.Equal(Biomes.Cave, BiomeController.CurrentBiome.biomeLocation);
            }
            Assert.Empty(run.Errors);
        }
    }

    /// <summary>
    /// Searches the scene on every access, so it returns null once the mob is destroyed and follows
    /// a newly spawned mob.
    /// </summary>
    private static MobGameObject Mob
    {
        get { return Object.FindObjectOfType<MobGameObject>(); }
    }

    /// <summary>
    /// Presses on the mob once, as a finger would: the press and the release take p_step each.
    /// </summary>
    private static void PressMob(GameRun p_run, float p_step = 0.1f)
    {
        // Pointer down at the mob's world position, then up at zero, so each call takes 2 * p_step
        // of game time.
        Input.SetPointer(Mob.transform.position, true);
        p_run.Run(p_step);
        Input.SetPointer(Vector2.zero, false);
        p_run.Run(p_step);
    }

    /// <summary>
    /// Presses on the mob until it is gone.
    /// </summary>
    internal static int TapMobUntilGone(GameRun p_run, float p_step = 0.1f)
    {
        int presses = 0;
        // The cap of 200 presses keeps a mob that never leaves from hanging the test.
        while (Mob != null && presses < 200)
        {
            // While the collider is off, for example between waves, time only advances and no
            // press is counted, so the return value counts only presses that could land.
            if (Mob.thisCollider.enabled)
            {
                PressMob(p_run, p_step);
                presses++;
            }
            else
            {
                p_run.Run(p_step);
            }
        }
        // Mobs compares this count with TotalTapHealth, so each counted press must take exactly
        // one tap.
        return presses;
    }

    [Fact]
    public void MobsComeOnTheRollOrFromTheStoreAndAreBeatenWaveByWaveOrFail()
    {
        Start.Launch(typeof(BiomeTests), nameof(Mobs), Start.NewDataPath());
    }

    private static void Mobs(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            GameData.biomesUnlocked[(int)Biomes.Ocean] = true;
            BiomeController.SetBiome(Biomes.Ocean, false);
            // A fixed seed makes the rolled mob the same on every run.
            ResourceManager.rand = new System.Random(7);
            // Up to 40 rounds of Run(30f, 0.5f), stopping as soon as a mob exists.
            for (int i = 0; i < 40 && Mob == null; i++)
            {
                run.Run(30f, 0.5f);
            }
            // DefaultIfEmpty lets a mob with no listed spawn biomes pass the check.
            Assert.Contains(Biomes.Ocean, Mob.MobDataToUse.SpawnBiomes.DefaultIfEmpty(Biomes.Ocean));

            // Left alone, the mob runs out of time and goes without a win.
            GameObject rolled = Mob.gameObject;
            // Unity overloads == so that a destroyed object compares equal to null; that is why
            // the check below uses rolled == null rather than Assert.Null.
            for (int i = 0; i < 100 && (rolled != null || MobControllerNew.IsMobActive()); i++)
            {
                run.Run(0.5f);
            }
            Assert.True(rolled == null);
            // Sums the win records of each mob; every sum must be 0 after the timeout.
            Assert.All(MobControllerNew.GetAllMobData().Values, m => Assert.Equal(0, m.WinRecords.Sum(RecordsController.GetIntRecord)));

            // From the store; each press on the mob takes one of its taps, wave by wave.
            int blocks = GameData.activeBlockInventory.Sum();
            // The store purchase brings a mob at once, without waiting for a roll.
            GameData.StorePowerup_Purchase(Struts.StorePowerups.InstantMob);
            Assert.True(MobControllerNew.IsMobActive());
            run.Run(1f);
            MobData mob = Mob.MobDataToUse;
            Assert.Equal(mob.TotalTapHealth, TapMobUntilGone(run));
            Assert.False(MobControllerNew.IsMobActive());
            Assert.Equal(1, RecordsController.GetIntRecord(mob.WinRecords[0]));
            // A win adds blocks, so the inventory total must grow.
            Assert.True(GameData.activeBlockInventory.Sum() > blocks);

            // A wave beaten just before its time runs out goes on to the next wave.
            MobControllerNew.SummonMob(MobType.Guardian);
            run.Run(4f);
            mob = Mob.MobDataToUse;
            int wins = RecordsController.GetIntRecord(mob.WinRecords[0]);
            // Exactly one wave's worth of presses, then a second of time, before the rest are
            // tapped.
            for (int i = 0; i < mob.TapHealthPerWave; i++)
            {
                PressMob(run);
            }
            run.Run(1f);
            TapMobUntilGone(run);
            Assert.Equal(wins + 1, RecordsController.GetIntRecord(mob.WinRecords[0]));
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void BeatingTheBossShowsItsTrophy()
    {
        Start.Launch(typeof(BiomeTests), nameof(Boss), Start.NewDataPath());
    }

    private static void Boss(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            // In the Easter season a Creep summon brings the boss, which the bunny records and
            // IsBoss below confirm.
            GameData.ACTIVE_SEASON = SpecialEvent.Easter;
            MobControllerNew.SummonMob(MobType.Creep);
            run.Run(1f);
            Assert.True(Mob.MobDataToUse.IsBoss);
            TapMobUntilGone(run);
            Assert.Equal(1, RecordsController.GetIntRecord(Record.BunnyBossWins));
            Assert.Equal(1, RecordsController.GetIntRecord(Record.MobCreepBunnyWins));
            // The win's drop includes Carrot blocks.
            Assert.True(GameData.activeBlockInventory[(int)BlockIndex.Carrot] > 0);
            UIBossWinModal modal = UIScreenManager.Instance.GetScreenComponent<UIBossWinModal>();
            Assert.True(modal.gameObject.activeInHierarchy);
            // tData is private, so it is read by reflection; the first win moves the trophy from
            // Rusty to Bronze.
            AccoladeController.TrophyData trophy = (AccoladeController.TrophyData)typeof(UIBossWinModal)
                .GetField("tData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(modal);
            Assert.Equal("Rusty", trophy.CurrentTrophyType);
            Assert.Equal("Bronze", trophy.NewTrophyType);
            Assert.True(trophy.IsNewTrophy);

            // A second win, tapped fast while the modal still shows, counts on from the first.
            MobControllerNew.SummonMob(MobType.Creep);
            // The second summon happens while the win modal from the first is still open, and its
            // presses use half-length steps.
            run.Run(0.2f);
            TapMobUntilGone(run, 0.05f);
            run.Run(2.5f);
            Text kills = (Text)typeof(UIBossWinModal).GetField("Kills", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(modal);
            // The private Kills text shows the running count after the second win.
            Assert.Equal("2", kills.text);
            Assert.Empty(run.Errors);
        }
    }
}
