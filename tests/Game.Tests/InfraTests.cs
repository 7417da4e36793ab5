/*
 * The cases start the game in fresh launches through Start.Launch, each with its own data folder,
 * and drive it with a GameRun whose logged errors must stay empty; one case calls the text helpers
 * directly with no launch. The cloud balance case uses two launches on one folder, so the second
 * sees only what the first wrote there, since statics begin fresh. Cloud balances are offered by
 * setting title data on PlayFabBackend and then letting game time run, so the game's own check
 * handles them.
 */
using System.IO;
using Newtonsoft.Json;
using PlayFab;
using UnityEngine;
using Xunit;

/// <summary>
/// The shared infrastructure: the game balance (shipped, from the cloud, kept for the next start),
/// the text rules the game's strings rest on, and the text modal that closes itself.
/// </summary>
public class InfraTests
{
    [Fact]
    public void CloudBalanceIsTakenOnlyWhenItValidatesAndIsKeptForTheNextStart()
    {
        string dataPath = Start.NewDataPath();
        // The order matters: KeptBalance expects the last balance CloudBalance accepted, and only
        // the shared dataPath carries it between the two launches.
        Start.Launch(typeof(InfraTests), nameof(CloudBalance), dataPath);
        Start.Launch(typeof(InfraTests), nameof(KeptBalance), dataPath);
    }

    /// <summary>
    /// Each call deserializes the GameBalance text asset again, so every case gets its own object
    /// to change without touching the others.
    /// </summary>
    private static GameBalance Shipped()
    {
        return JsonConvert.DeserializeObject<GameBalance>(Resources.Load<TextAsset>("GameBalance").text);
    }

    /// <summary>
    /// The check is followed by half a second of game time so that its answer is handled before the
    /// caller asserts on the balance in use.
    /// </summary>
    private static void OfferCloudBalance(GameBalance p_balance, bool p_force, GameRun p_run)
    {
        PlayFabBackend.SetTitleData("GameBalance", JsonConvert.SerializeObject(p_balance));
        GameBalance.CheckCloudBalance(p_force);
        p_run.Run(0.5f);
    }

    private static void CloudBalance(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            // The shipped balance is in use before the start reads it.
            int cost = Shipped().enderChestCost;
            Assert.Equal(cost, GameBalance.gameBalance.enderChestCost);

            // Changed after signing: the start's own cloud check, a few seconds in, refuses it.
            GameBalance tampered = Shipped();
            // The hash is set before the cost is changed, so the offered content no longer matches
            // its own hash.
            tampered.SetHashAndVersion();
            tampered.enderChestCost = 1;
            PlayFabBackend.SetTitleData("GameBalance", JsonConvert.SerializeObject(tampered));
            // No CheckCloudBalance call here: eight seconds of game time is enough for the start's
            // own check to read this title data.
            run.Run(8f);
            Assert.Equal(cost, GameBalance.gameBalance.enderChestCost);

            // Signed but not newer than the one in use: taken only when forced.
            GameBalance older = Shipped();
            older.version = 0;
            older.enderChestCost = cost + 3;
            older.SetHashAndVersion();
            OfferCloudBalance(older, false, run);
            Assert.Equal(cost, GameBalance.gameBalance.enderChestCost);
            // The same balance, offered again with p_force true, is taken: cost + 3 becomes the
            // value in use.
            OfferCloudBalance(older, true, run);
            Assert.Equal(cost + 3, GameBalance.gameBalance.enderChestCost);

            GameBalance newer = Shipped();
            newer.enderChestCost = cost + 7;
            newer.SetHashAndVersion();
            OfferCloudBalance(newer, false, run);
            Assert.Equal(cost + 7, GameBalance.gameBalance.enderChestCost);
            // After three offers, the balance in use is the newer one, and it still passes its own
            // validator.
            Assert.True(GameBalance.gameBalance.IsGameBalanceValidator());
            Assert.Empty(run.Errors);
        }
    }

    /// <summary>
    /// Runs in the second launch on the folder CloudBalance used: a second of game time, then the
    /// cost must be the shipped one + 7, not the shipped value.
    /// </summary>
    private static void KeptBalance(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            Assert.Equal(Shipped().enderChestCost + 7, GameBalance.gameBalance.enderChestCost);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void NumbersTimesAndTermsFollowTheTextRules()
    {
        // Below a million the value is cut, not rounded, and grouped with commas: 12.97 gives
        // "12", 999999.5 gives "999,999".
        Assert.Equal("12", GUIUtil.SuffixifyDoubleWithComma(12.97));
        Assert.Equal("999,999", GUIUtil.SuffixifyDoubleWithComma(999999.5));
        // From a million on, a suffix is used with three significant digits, cut: 1239999 gives
        // "1.23M", 45.6e9 gives "45.6B".
        Assert.Equal("1.23M", GUIUtil.SuffixifyDoubleWithComma(1239999));
        Assert.Equal("45.6B", GUIUtil.SuffixifyDoubleWithComma(45.6e9));
        // 125 seconds gives "2:05": whole minutes, then seconds padded to two digits.
        Assert.Equal("2:05", GUIUtil.SecondsToMinutesPrettyString(125));
        // Term keys are a category and the value's name in capitals, joined by a slash.
        Assert.Equal("CHEST_OPEN/CHEST_PUMPKIN_FREE", Localizer.GetTermKey(ChestSize.pumpkin_free));
        Assert.Equal("BIOMES/DESERT", Localizer.GetTermKey(Biomes.Desert));
        Assert.Equal("RARITY/EPIC", Localizer.GetLocalString(Rarity.Epic));
        GUIStyle style = new GUIStyle();
        // FontSizeCalc must return the largest size at which the text fits 120 wide: the text fits
        // at size and no longer fits at size + 1.
        int size = GUIUtil.FontSizeCalc(style, "Twelve chars", new Vector2(120f, 100f));
        style.fontSize = size;
        Assert.True(style.CalcSize(new GUIContent("Twelve chars")).x <= 120f);
        style.fontSize = size + 1;
        Assert.True(style.CalcSize(new GUIContent("Twelve chars")).x > 120f);
    }

    [Fact]
    public void TextModalBlocksClicksWhileShownAndClosesItself()
    {
        Start.Launch(typeof(InfraTests), nameof(TextModal), Start.NewDataPath());
    }

    private static void TextModal(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            UIScreenManager screens = UIScreenManager.Instance;
            UITextInfoModal.CreateModal("Keep Tapping!", 0.5f, true);
            // After 0.6 s the modal shows its text and the click blocker is up; two more seconds
            // later, with no press, both are gone.
            run.Run(0.6f);
            UITextInfoModal modal = screens.GetActiveScreenComponent<UITextInfoModal>();
            Assert.Equal("Keep Tapping!", modal.infoText.text);
            Assert.True(screens.clickBlocker.activeSelf);
            run.Run(2f);
            Assert.Null(screens.GetScreenComponent<UITextInfoModal>());
            Assert.False(screens.clickBlocker.activeSelf);
            Assert.Empty(run.Errors);
        }
    }
}
